/*
 * Builds and maintains the playback side of the mixer page. Connect stores the MixerPageClient and
 * calls RefreshEndPoints, which rebuilds the list of EndpointSettingsHandler items from the
 * enabled render endpoints, selects the default one, writes the DTS_APO_NOTIFY registry value and
 * sends the master volume and mute totals through the mediator. When configured, two registry
 * monitors turn changes in the hardware mute value and the global mute value into
 * MM_RENDER_UPDATE_MR_MUTE notifications. Selecting a list item is forwarded to
 * OnEndPointSelectionChangedEvent subscribers, and ReleaseFocus clears the selection on the other
 * items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using static SmartAudio.Core.Mediator;
using SmartAudio.Core.WinSDKHelpers;
using System.Windows.Threading;

namespace SmartAudio.General.Client.MixerPage
{
    /// <summary>
    /// Interaction logic for PlaybackSettingsHandler.xaml
    /// </summary>
    public partial class PlaybackSettingsHandler : Handler
    {
        private const string DTS_APO_NOTIFY = @"{66E88EA2-A239-4E1F-82FF-2F45359AEC94},9";
        private const string DTS_APO_PATH = @"SOFTWARE\DTS\APO";

        /// <summary>
        /// Both monitors are created only when MonitorHardwarePlaybackMuteButton is set; otherwise
        /// they stay null.
        /// </summary>
        RegistryMonitor<int> _playbackMonitor;
        RegistryMonitor<int> _globalMuteMonitor;
        /// <summary>
        /// Connect sets this field, so it is null until then. It is also null if Connect received
        /// something other than a MixerPageClient.
        /// </summary>
        private MixerPageClient _mixerPageClient;

        #region Event declarations

        public event OnEndPointSelectionChanged OnEndPointSelectionChangedEvent;

        #endregion
        
        #region construction

        /// <summary>
        /// Constructor
        /// </summary>
        public PlaybackSettingsHandler() : base("Playback Settings Handler" /* Not localizable */)
        {
            // Any failure here, including in InitializeComponent, is only logged, so the handler
            // object is still constructed, possibly without monitors.
            try
            {
                this.InitializeComponent();

                if (ClientManager.Instance.Configuration.MonitorHardwarePlaybackMuteButton)
                {
                    // The change handler is attached before Start, so the first change the monitor
                    // reports already reaches OnPlaybackMuteRegistryKeyChanged.
                    _playbackMonitor = 
                        new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.AppMicTrayKey, GlobalDefinitions.MutePlaybackRegValue, 0);
                    _playbackMonitor.RegistryKeyChangedEvent += new EventHandler(OnPlaybackMuteRegistryKeyChanged);
                    _playbackMonitor.Start();

                    // The second monitor watches the global playback mute value under the mixer
                    // key. Its handler compares the new value with the stored global mute status
                    // before notifying.
                    _globalMuteMonitor = 
                        new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey, GlobalDefinitions.GlobalMutePlaybackRegValue, 0);
                    _globalMuteMonitor.RegistryKeyChangedEvent += new EventHandler(OnGlobalMuteRegistryKeyChanged);
                    _globalMuteMonitor.Start();
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.PlaybackSettingsHandler()" /* Not localizable */,
                    Severity.Error, ex);
            }
        }
        #endregion

        #region Refresh handler

        public override void Refresh()
        {
            RefreshEndPoints();
        }

        public void RefreshEndPoints()
        {
            try
            {
                // Old items are torn down first: each is disconnected, its preview handler is
                // released and it is unsubscribed. Removing with a new delegate works because
                // delegates compare equal by target and method, so the earlier subscription is
                // matched.
                foreach (EndpointSettingsHandler endPoint in _endPointsContainer.Children)
                {
                    endPoint.Disconnect();
                    endPoint.PreviewHandler.Release();
                    endPoint.SelectionChanged -= new SelectionChangedHandler(audioEndPoint_SelectionChanged);
                }

                // Children is cleared after the loop rather than inside it, so the collection is
                // not changed while it is being enumerated.
                _endPointsContainer.Children.Clear();

                // These are running totals for the master slider. volume becomes the maximum over
                // the listed endpoints, and eptMute stays true only if every listed endpoint is
                // muted. For example, volumes 0.3 and 0.8 with one endpoint unmuted give 0.8 and
                // false, and an empty list gives 0.0 and true. dtsInitialized records whether a
                // plugged-in headphone was seen.
                double volume = 0.0;
                bool eptMute = true;
                bool dtsInitialized = false;

                foreach (IAudioEndPoint iendPoint in _mixerPageClient.MixerSettings.EndPointEnumeratorCore.AvailableRenderEndPoints)
                {
                    AudioEndPointClient curEndPoint = (AudioEndPointClient)iendPoint;
                    // Each endpoint has its own try, so one that fails to build or connect is
                    // logged and skipped while the rest are still listed.
                    try
                    {
                        // An item is built for every available endpoint, including ones rejected
                        // below. The second argument is true here where the recorder handler
                        // passes false, and the last argument is true when fewer than two render
                        // endpoints are enabled.
                        EndpointSettingsHandler deviceItem = 
                            new EndpointSettingsHandler(_mixerPageClient, true, _mixerPageClient.MixerSettings.EndPointEnumeratorCore.RenderEndpointsEnabled < 2);

                        if (curEndPoint.IsEndPointEnabled)
                        {
                            deviceItem.Connect(curEndPoint);
                            deviceItem.SelectionChanged += new SelectionChangedHandler(audioEndPoint_SelectionChanged);
                            _endPointsContainer.Children.Add(deviceItem);

                            SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                                Severity.Info, "Playback endpoint added to endpoint enumeration -> " +
                                deviceItem.AudioEndPointItem.DisplayName);


                            // An unplugged endpoint is still listed and still counted in the
                            // volume and mute totals; only its item is disabled.
                            if (!curEndPoint.IsPluggedIN)
                            {
                                deviceItem.IsEnabled = false;
                            }

                            // Writes 2 to DTS_APO_NOTIFY under DTS_APO_PATH in HKLM when a
                            // plugged-in headphone is found. If the whole loop finds none, 1 is
                            // written after it, so a completed refresh leaves one of those two
                            // values.
                            if (curEndPoint.IsHeadphone && curEndPoint.IsPluggedIN )
                            {
                                RegistryUtils.WriteInt32(RegistryHive.LocalMachine, DTS_APO_PATH, DTS_APO_NOTIFY, 2);
                                dtsInitialized = true;
                            }

                            // We use the largest volume value of a render endpoint as the "master volume"
                            volume = curEndPoint.Volume > volume ? curEndPoint.Volume : volume;

                            // If at least one render endpoint is unmuted then the whole mute feature is enabled
                            if (curEndPoint.Mute == false)
                            {
                                eptMute = false;
                            }

                            // For the default endpoint the item is selected and focused, and the
                            // selection handler is called directly, so subscribers receive it
                            // right after the rebuild. Every listed default endpoint is handled
                            // this way.
                            if (deviceItem.AudioEndPointItem.EndPoint.DefaultEndPoint)
                            {
                                // Set default endpoint
                                deviceItem.IsSelected = true;
                                deviceItem.Focus();
                                audioEndPoint_SelectionChanged(deviceItem, true);
                            }
                        }
                        else
                        {
                            SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                                Severity.Info, "Disabled playback endpoint rejected from endpoint enumeration -> " +
                                deviceItem.AudioEndPointItem.DisplayName);
                        }
                    }
                    catch (Exception ex)
                    {
                        SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                            Severity.Error, "Failed to initialize endpoint", ex); 
                    }
                }

                if (!dtsInitialized)
                {
                    RegistryUtils.WriteInt32(RegistryHive.LocalMachine, DTS_APO_PATH, DTS_APO_NOTIFY, 1);
                }

                // Update master volume
                if (_mixerPageClient.ClientManager.Configuration.EnableMixerPageMasterSliders)
                {
                    // isInitialized is false here. The mediator passes the totals computed above
                    // to the colleagues registered for MM_RENDER_COLLEAGUES_MR_VOLUME_INIT.
                    GlobalDefinitions.MasterVolumeMute masterVolumeMute = new GlobalDefinitions.MasterVolumeMute() 
                    { 
                        volume = volume, 
                        allEndpointsMuted = eptMute,
                        isInitialized = false
                    };
                    _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_RENDER_COLLEAGUES_MR_VOLUME_INIT, masterVolumeMute);
                }          
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                    Severity.Error, "Failed to initialize handler", ex); 
            }
        }

        /// <summary>
        /// Selects, focuses and announces only the first item whose endpoint is the default, then
        /// stops. With no default item nothing changes, and exceptions are only logged.
        /// </summary>
        public void FocusOnDefaltEndpoint()
        {
            try
            {
                foreach (EndpointSettingsHandler deviceItem in _endPointsContainer.Children)
                {
                    if (deviceItem.AudioEndPointItem.EndPoint.DefaultEndPoint)
                    {
                        // Set default endpoint
                        deviceItem.IsSelected = true;
                        deviceItem.Focus();
                        audioEndPoint_SelectionChanged(deviceItem, true);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.FocusOnDefaltEndpoint()" /* Not localizable */,
                    Severity.Error, "Failed to set focus", ex);
            }
        }

        #endregion

        #region AudioFeatureClientModule loaded

        public override bool Connect(object objectToConnect)
        {
            try
            {
                // as yields null for any other type. RefreshEndPoints then fails inside its own
                // try and logs it.
                _mixerPageClient = objectToConnect as MixerPageClient;

                // Refresh when connected
                RefreshEndPoints();
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.Connect()" /* Not localizable */,
                    Severity.Error, "Failed to initialize handler", ex);
            }

            // Connect returns true on every path, including when the refresh failed.
            return true;
        }

        #endregion

        #region playback mute
        /// <summary>
        /// Raised by _playbackMonitor. The work is posted to the application dispatcher with
        /// BeginInvoke, so this method returns at once and the endpoints are read later on the UI
        /// thread. The try here covers only the posting; exceptions thrown inside the lambda are
        /// outside it.
        /// </summary>
        private void OnPlaybackMuteRegistryKeyChanged(object sender, EventArgs e)
        {
            try
            {
                // Run in UI thread
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Before Connect there is no client and no list to update; Connect reads the
                    // devices' mute state itself.
                    if (_mixerPageClient == null)
                        return;

                    // allEndpointsMuted ends true when every non-default render endpoint is muted
                    // or there are none. defaultEndpointMuted is the default endpoint's mute
                    // state, or false if no default endpoint is found.
                    bool allEndpointsMuted = true;
                    bool defaultEndpointMuted = false;
                    // The parity of the new value decides: 3 gives mute true and 4 gives false. A
                    // negative odd value leaves remainder -1 and reads as unmuted.
                    bool mute = (((RegistryMonitor<int>.RegistryValueEventArgs)e).valueAfter % 2 == 1);    // If odd, then playback is muted

                    foreach (IAudioEndPoint iendPoint in _mixerPageClient.MixerSettings.EndPointEnumeratorCore.AvailableRenderEndPoints)
                    {
                        AudioEndPointClient curEndPoint = (AudioEndPointClient)iendPoint;
                        if (curEndPoint.EndPoint.DefaultEndPoint)
                        {
                            // Get mute for default endpoint
                            defaultEndpointMuted = curEndPoint.Mute;
                        }
                        else if (curEndPoint.Mute == false)
                        {
                            // At least one endpoint is not muted
                            allEndpointsMuted = false;
                        }
                    }

                    // If there are more than one playback endpoint - use mute state of default endpoint
                    if (allEndpointsMuted)
                        mute = defaultEndpointMuted;

                    // If only the default endpoint exists, allEndpointsMuted stays true and the
                    // default's own mute state is sent whatever the registry value was. If some
                    // other endpoint is unmuted, the registry parity is sent.
                    _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_RENDER_UPDATE_MR_MUTE, mute);
                    SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.OnPlaybackMuteRegistryKeyChanged", Severity.Diagnostics, "Hardware playback mute button was pushed by user -> mute=" + mute.ToString());  /* Not localizable */
                }));

            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.OnPlaybackMuteRegistryKeyChanged",
                    Severity.Error, ex);
            }
        }

        /// <summary>
        /// Unlike the hardware handler, this one is not posted to the dispatcher and uses
        /// _mixerPageClient without a null check, so a change before Connect ends in the catch and
        /// is logged.
        /// </summary>
        private void OnGlobalMuteRegistryKeyChanged(object sender, EventArgs e)
        {
            try
            {
                int oldState = 0;
                // If the stored global mute status can't be read, the change is ignored. Otherwise
                // a notification goes out only when the new parity differs from that status, and
                // any nonzero status counts as muted. For example, valueAfter 1 with status 0
                // sends true, while valueAfter 2 with status 0 sends nothing.
                if (RegistryUtils.ReadInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey, GlobalDefinitions.GlobalMuteStatusPlaybackRegValue, ref oldState))
                {
                    bool mute = (((RegistryMonitor<int>.RegistryValueEventArgs)e).valueAfter % 2 == 1);    // If odd, then playback is muted

                    if (mute != Convert.ToBoolean(oldState))
                    {
                        _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_RENDER_UPDATE_MR_MUTE, mute);
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PlaybackSettingsHandler.OnGlobalMuteRegistryKeyChanged", Severity.Error, ex);
            }
        }
        #endregion

        #region Private handlers

        /////
        ///// The Selection changed from control event handler.
        ///// Raise your own events for external subscribers
        ///// Report only events for selected item, ignore the others
        ///// </summary>
        ///// <param name="sender"></param>
        ///// <param name="newState"></param>
        private void audioEndPoint_SelectionChanged(EndpointSettingsHandler sender, bool newState)
        {
            // Only a selection is forwarded to subscribers; a deselection is ignored.
            if (newState && OnEndPointSelectionChangedEvent != null)
                OnEndPointSelectionChangedEvent(sender);
        }

        /// <summary>
        /// Clears IsSelected on every item except sender, comparing items by reference, and leaves
        /// sender's own state as it is, so at most sender stays selected.
        /// </summary>
        public void ReleaseFocus(EndpointSettingsHandler sender)
        {
            foreach (EndpointSettingsHandler deviceItem in _endPointsContainer.Children)
            {
                if (sender != deviceItem)
                {
                    deviceItem.IsSelected = false;
                }
            }
        }
        #endregion
    }
}
