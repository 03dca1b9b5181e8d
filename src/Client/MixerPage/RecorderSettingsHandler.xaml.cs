/*
 * Builds and maintains the capture side of the mixer page. Connect stores the MixerPageClient and
 * calls RefreshEndPoints, which removes the mediator registrations for the capture master slider
 * messages, rebuilds the list from capture endpoints that are both enabled and IsCallario, and
 * sends the master volume and mute totals. The GlobalDefinitions flag
 * StreamModeGlobalMuteStatusCapture can force listed endpoints to mute during a refresh; when
 * EnabledIntMicMuteAll is set, the flag is reset afterwards. When configured, two registry
 * monitors turn changes in the hardware and global capture mute values into
 * MM_CAPTURE_UPDATE_MR_MUTE notifications.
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
    /// Interaction logic for RecorderSettingsHandler.xaml
    /// </summary>
    public partial class RecorderSettingsHandler : Handler
    {
        /// <summary>
        /// Created only when MonitorHardwareCaptureMuteButton is set; otherwise null.
        /// </summary>
        private RegistryMonitor<int> _captureMonitor;
        private RegistryMonitor<int> _globalMuteMonitor;
        /// <summary>
        /// Null until Connect, and also null after Connect with an object that isn't a
        /// MixerPageClient. In that case RefreshEndPoints fails inside its own try and logs it.
        /// </summary>
        private MixerPageClient _mixerPageClient;

        #region Event declarations

        public event OnEndPointSelectionChanged OnEndPointSelectionChangedEvent;

        #endregion
        
        #region construction
        /// <summary>
        /// Constructor
        /// </summary>
        public RecorderSettingsHandler() : base("Recorder Settings Handler" /* Not localizable */)
        {
            // Failures, including in InitializeComponent, are only logged, so no exception leaves
            // this constructor body.
            try
            {
                this.InitializeComponent();

                if (ClientManager.Instance.Configuration.MonitorHardwareCaptureMuteButton)
                {
                    // The capture-mute monitor watches the capture value under the mic tray key,
                    // and the monitor below watches the global capture mute value under the mixer
                    // key. Each handler is attached before Start.
                    _captureMonitor = 
                        new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.AppMicTrayKey, GlobalDefinitions.MuteCaptureRegValue, 0);
                    _captureMonitor.RegistryKeyChangedEvent += new EventHandler(OnCaptureMuteRegistryKeyChanged);
                    _captureMonitor.Start();

                    _globalMuteMonitor = 
                        new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey, GlobalDefinitions.GlobalMuteCaptureRegValue, 0);
                    _globalMuteMonitor.RegistryKeyChangedEvent += new EventHandler(OnGlobalMuteRegistryKeyChanged);
                    _globalMuteMonitor.Start();
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.OnInitializeHandler()" /* Not localizable */,
                    Severity.Error, "Failed to initialize handler", ex);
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
                // Old items are disconnected and unsubscribed before Children is cleared. Unlike
                // the playback handler, no preview handler is released here.
                foreach (EndpointSettingsHandler endPoint in _endPointsContainer.Children)
                {
                    endPoint.Disconnect();
                    endPoint.SelectionChanged -= new SelectionChangedHandler(audioEndPoint_SelectionChanged);
                }

                _endPointsContainer.Children.Clear();

                // Every colleague registered for these five capture messages is removed before the
                // rebuild. A colleague that does not register again gets neither the VOLUME_INIT
                // notification sent at the end of this method nor later mute updates from the
                // registry handlers. The log line below only means that nothing threw.
                if (ClientManager.Instance.Configuration.EnableMixerPageMasterSliders)
                {
                    // Init capture master slider
                    try
                    {
                        // Unregister for likely late initialized controls
                        ClientManager.Instance.Mediator.UnregisterAll(Messages.MM_CAPTURE_COLLEAGUES_MR_MUTE);
                        ClientManager.Instance.Mediator.UnregisterAll(Messages.MM_CAPTURE_COLLEAGUES_MR_VOLUME);
                        ClientManager.Instance.Mediator.UnregisterAll(Messages.MM_CAPTURE_UPDATE_MR_VOLUME);
                        ClientManager.Instance.Mediator.UnregisterAll(Messages.MM_CAPTURE_COLLEAGUES_MR_VOLUME_INIT);
                        ClientManager.Instance.Mediator.UnregisterAll(Messages.MM_CAPTURE_UPDATE_MR_MUTE);
                        SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                           Severity.Diagnostics, "Capture master slider was initialized");
                    }
                    catch (Exception ex)
                    {
                        SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                            Severity.Error, "Failed to initialize capture master slider", ex);
                    }
                }

                // These are the same totals as on the playback side: the maximum volume over
                // listed endpoints, and eptMute true only when every listed endpoint is muted. For
                // example, volumes 0.2 and 0.6 with both muted give 0.6 and true, and an empty
                // list gives 0.0 and true.
                double volume = 0.0;
                bool eptMute = true;

                foreach (IAudioEndPoint iendPoint in _mixerPageClient.MixerSettings.EndPointEnumeratorCore.AvailableCaptureEndPoints)
                {
                    AudioEndPointClient curEndPoint = (AudioEndPointClient)iendPoint;

                    // Each endpoint has its own try, so a failing one is logged and the loop moves
                    // on to the next.
                    try
                    {
                        // An item is built even for endpoints rejected below. false is passed
                        // where the playback handler passes true, and the last argument is true
                        // when fewer than two capture endpoints are enabled.
                        EndpointSettingsHandler deviceItem = 
                            new EndpointSettingsHandler(_mixerPageClient, false, _mixerPageClient.MixerSettings.EndPointEnumeratorCore.CaptureEndpointsEnabled < 2);

                        // Only endpoints that are both enabled and IsCallario are listed; all others
                        // go to the reject log below.
                        if (curEndPoint.IsEndPointEnabled && curEndPoint.EndPoint.IsCallario)
                        {
                            // SSP and non-SSP endpoints differ only in the log message; both are
                            // listed the same way.
                            if (curEndPoint.IsSspEndPoint)
                            {
                                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                                   Severity.Info, "SSP capture endpoint added to endpoint enumeration -> " +
                                curEndPoint.DisplayName);
                            }
                            else
                            {
                                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                                   Severity.Info, "Non-SSP capture endpoint added to endpoint enumeration -> " +
                                curEndPoint.DisplayName);
                            }
                            deviceItem.Connect(curEndPoint);
                            deviceItem.SelectionChanged += new SelectionChangedHandler(audioEndPoint_SelectionChanged);
                            _endPointsContainer.Children.Add(deviceItem);
                            // The forced mute is applied before the mute total below is taken. So
                            // while StreamModeGlobalMuteStatusCapture is true, each listed
                            // endpoint whose item is not a playback endpoint counts as muted.
                            if (!deviceItem.IsPlaybackEndpoint && GlobalDefinitions.StreamModeGlobalMuteStatusCapture)
                            {
                                curEndPoint.Mute = true;
                            }

                            // Unplugged endpoints stay in the list and in the totals; only their
                            // item is disabled.
                            if (!curEndPoint.IsPluggedIN)
                            {
                                deviceItem.IsEnabled = false;
                            }
                            // We use the largest volume value of a capture endpoint as the "master volume"
                            volume = curEndPoint.Volume > volume ? curEndPoint.Volume : volume;

                            // If at least one capture endpoint is unmuted then the whole mute feature is enabled
                            if (curEndPoint.Mute == false)
                            {
                                eptMute = false;
                            }
                        }
                        else
                        {
                            SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                                   Severity.Info, "Disabled playback endpoint rejected from endpoint enumeration -> " +
                                curEndPoint.DisplayName);
                        }

                    }
                    catch (Exception ex)
                    {
                        SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                            Severity.Error, "Failed to initialize endpoint", ex); 
                    }
                }

                // Update master volume
                if (_mixerPageClient.ClientManager.Configuration.EnableMixerPageMasterSliders)
                {
                    // isInitialized is false here. The totals reach only colleagues that
                    // registered for MM_CAPTURE_COLLEAGUES_MR_VOLUME_INIT after the unregistering
                    // above.
                    GlobalDefinitions.MasterVolumeMute masterVolumeMute = new GlobalDefinitions.MasterVolumeMute() 
                    { 
                        volume = volume, 
                        allEndpointsMuted = eptMute,
                        isInitialized = false
                    };

                    _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_CAPTURE_COLLEAGUES_MR_VOLUME_INIT, masterVolumeMute);
                }

                // The reset comes after the loop, so a true StreamModeGlobalMuteStatusCapture
                // still forces mute for this whole refresh and stops from the next one. Without
                // EnabledIntMicMuteAll the flag is left unchanged and keeps forcing mute on every
                // refresh.
                if (_mixerPageClient.ClientManager.Configuration.EnabledIntMicMuteAll)
                {
                    GlobalDefinitions.StreamModeGlobalMuteStatusCapture = false;
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.RefreshEndPoints()" /* Not localizable */,
                    Severity.Error, "Failed to initialize handler", ex);
            }
        }
        #endregion

        #region AudioFeatureClientModule loaded

        public override bool Connect(object objectToConnect)
        {
            try
            {
                // as gives null for other types. Connect returns true whatever happens in the
                // refresh.
                _mixerPageClient = objectToConnect as MixerPageClient;
                RefreshEndPoints();
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.OnInitializeHandler()" /* Not localizable */,
                   Severity.Error, "Failed to initialize handler", ex);
            }

            return true;
        }
        #endregion

        #region capture mute (MR)
        /// <summary>
        /// Catch all mute key events from 
        /// 
        /// Based on http://msdn.microsoft.com/en-us/library/ms972813.aspx
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCaptureMuteRegistryKeyChanged(object sender, EventArgs e)
        {
            // The try guards only the posting to the dispatcher; the lambda runs later on the UI
            // thread, outside it.
            try
            {
                // Run in UI thread
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Before Connect there is no client to notify; Connect reads the devices'
                    // mute state itself.
                    if (_mixerPageClient == null)
                        return;

                    // Unlike the playback side, no endpoint state is consulted and only the parity
                    // of the new value is sent: 5 gives true and 6 gives false.
                    bool mute = (((RegistryMonitor<int>.RegistryValueEventArgs)e).valueAfter % 2 == 1);    // If odd, then capture is muted
                    _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_CAPTURE_UPDATE_MR_MUTE, mute);
                    SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.OnCaptureMuteRegistryKeyChanged", Severity.Diagnostics, "Hardware capture mute button was pushed by user -> mute=" + mute.ToString());  /* Not localizable */
                }));
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.OnCaptureMuteRegistryKeyChanged",
                    Severity.Error, ex);
            }
        }

        /// <summary>
        /// This handler is not posted to the dispatcher and has no null check on _mixerPageClient,
        /// so a change before Connect ends in the catch and is logged.
        /// </summary>
        private void OnGlobalMuteRegistryKeyChanged(object sender, EventArgs e)
        {
            try
            {
                int oldState = 0;
                // If the stored global capture mute status can't be read, the change is ignored.
                // Otherwise a notification goes out only when the parity differs from that status,
                // and any nonzero status counts as muted. For example, valueAfter 3 sends true
                // with status 0 and nothing with status 1.
                if (RegistryUtils.ReadInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey, GlobalDefinitions.GlobalMuteStatusCaptureRegValue, ref oldState))
                {
                    bool mute = (((RegistryMonitor<int>.RegistryValueEventArgs)e).valueAfter % 2 == 1);    // If odd, then capture is muted

                    if (mute != Convert.ToBoolean(oldState))
                    {
                        _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.MM_CAPTURE_UPDATE_MR_MUTE, mute);
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.RecorderSettingsHandler.OnGlobalMuteRegistryKeyChanged", Severity.Error, ex);
            }
        }
        #endregion

        #region Private handlers

        /// <summary>
        /// The Selection changed from control event handler.
        /// Raise your own events for external subscribers
        /// Report only events for selected item, ignore the others
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newState"></param>
        private void audioEndPoint_SelectionChanged(EndpointSettingsHandler sender, bool newState)
        {
            // Only a selection is forwarded; a deselection is ignored.
            if (newState && OnEndPointSelectionChangedEvent != null)
                OnEndPointSelectionChangedEvent(sender);
        }

        /// <summary>
        /// Deselects every other item, comparing by reference, and leaves sender untouched,
        /// following the same rule as the playback handler.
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
