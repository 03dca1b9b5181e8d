/*
 * Previews one audio endpoint in the mixer page. Output and mixer endpoints get a balance slider,
 * driven through a ChannelBalance object; other endpoints get a boost slider, driven through the
 * master volume control. A headphone limiter toggle is also shown. Set AudioEndPointItem before
 * MasterVolume and before Connect, because both read it. Endpoint events are queued onto the UI
 * dispatcher and re-read the device state into the sliders. Slider changes from the user are
 * written back to the device. Release removes the handlers that were attached.
 */
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Client;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SmartAudio.General.Core.Resources.Themes.Templates.Controls;

namespace SmartAudio.General.Client.MixerPage
{
    public partial class EndpointPreviewHandler : Handler
    {
        #region Fields

        /// <summary> Device type dependency property</summary>
        public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register("DeviceType", typeof(int), typeof(EndpointPreviewHandler), new PropertyMetadata(0));

        /// <summary> set preview as checked dependency property</summary>
        public static readonly DependencyProperty SetPreviewAsCheckedProperty = DependencyProperty.Register("SetPreviewAsChecked", typeof(bool), typeof(EndpointPreviewHandler), new PropertyMetadata(false));

        /// <summary> available hp limiter dependency property</summary>
        public static readonly DependencyProperty IsAvailableHpLimiterProperty = DependencyProperty.Register("IsAvailableHpLimiter", typeof(bool), typeof(EndpointPreviewHandler), new PropertyMetadata(false));
        #endregion

        #region Properties
		/// <summary>
		/// gets/sets the DeviceType dependency property. 
		/// </summary>
		public int DeviceType
		{
		    get { return (int)GetValue(DeviceTypeProperty); }
		    set { SetValue(DeviceTypeProperty, value); }
		}

        /// <summary>
        /// gets/sets SetPreviewAsChecked
        /// </summary>
        public bool SetPreviewAsChecked
        {
            get { return (bool)GetValue(SetPreviewAsCheckedProperty); }
            set { SetValue(SetPreviewAsCheckedProperty, value); }
        }

        /// <summary>
        /// gets/sets IsAvailableHpLimiter
        /// </summary>
        public bool IsAvailableHpLimiter
        {
            get { return (bool)GetValue(IsAvailableHpLimiterProperty); }
            set { SetValue(IsAvailableHpLimiterProperty, value); }
        }


        /// <summary>
        /// gets/sets AudioEndPointItem
        /// </summary>
        public AudioEndPointClient AudioEndPointItem
        {
            get { return _audioEndpoint; }
            set
            {
                // The old endpoint is detached before it is replaced, so assigning a new endpoint
                // does not leave stale or duplicate handlers on the old one.
                if (_audioEndpoint != null)
                {
                    _audioEndpoint.OnVolumeChanged -= new SmartAudio.Core.Interfaces.VolumeChangedHandler(_audioEndpoint_OnVolumeChanged);
                    _audioEndpoint.OnMasterVolumeControlChanged -= _audioEndpoint_OnMasterVolumeControlChanged;
                }
                _audioEndpoint = value;
                // The new value must not be null, because it is subscribed to without a guard.
                _audioEndpoint.OnVolumeChanged += new SmartAudio.Core.Interfaces.VolumeChangedHandler(_audioEndpoint_OnVolumeChanged);
                _audioEndpoint.OnMasterVolumeControlChanged += _audioEndpoint_OnMasterVolumeControlChanged;

                // Outputs and mixer endpoints show balance and everything else shows boost; the
                // other group is collapsed, which makes BalanceAvailable false for inputs.
                if (_audioEndpoint.IsRenderEndPoint || _audioEndpoint.IsMixerEndPoint)
                {
                    _balanceGroup.Visibility = System.Windows.Visibility.Visible;
                    _boostGroup.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    _boostGroup.Visibility = System.Windows.Visibility.Visible;
                    _balanceGroup.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// gets/sets AudioChannelEnumerator
        /// </summary>
        public CxHDAudioChannelEnumeratorClass AudioChannelEnumerator
        {
            get { return _audioChannelEnumerator; }
            set
            {
                _audioChannelEnumerator = value;
                _channelBalance.AudioChannelEnumerator = _audioChannelEnumerator;
            }
        }

        /// <summary>
        /// gets/sets MasterVolume
        /// </summary>
        public CxHDMasterVolumeControl MasterVolume
        {
            get { return _masterVolumeControl; }
            set
            {
                try
                {
                    // The control is stored before anything else, so it is kept even if a later
                    // step throws. AudioEndPointItem must already be set, or the check below
                    // throws and is only logged.
                    _masterVolumeControl = value;
                    if (AudioEndPointItem.IsRenderEndPoint || AudioEndPointItem.IsMixerEndPoint)
                    {
                        // For balance, ChannelBalance does the channel work, and RefreshBalance
                        // moves the slider to its current value.
                        _channelBalance.MasterVolumeControlClass = value;
                        RefreshBalance();
                    }
                    else
                    {
                        double minBoost;
                        double maxBoost;
                        double boostSteps;
                        _masterVolumeControl.BoostRange(out minBoost, out maxBoost, out boostSteps);

                        // The boost range and ticks are rebuilt from the control on every
                        // assignment. Ticks is cleared first so old ticks do not pile up.
                        _boost.Ticks.Clear();
                        _boost.Minimum = minBoost;
                        _boost.Maximum = maxBoost;

                        // A step of 0 means no ticks. A step of 1 gives a single tick at the
                        // minimum. Otherwise, for example, a range of 0 to 30 with a step of 10
                        // gives 3 ticks at 0, 10 and 20.
                        if (0 != boostSteps)
                        {
                            double numberOfTicks;
                            if (1 == boostSteps)
                            {
                                numberOfTicks = 1;
                            }
                            else
                            {
                                // The cast below truncates. A range of 0 to 25 with a step of 10
                                // gives 2.5, so there are 2 ticks, at 0 and 10. In these cases no
                                // tick falls on the maximum.
                                numberOfTicks = (maxBoost - minBoost) / boostSteps;
                            }

                            for (int i = 0; i < (int)numberOfTicks; i++)
                            {
                                _boost.Ticks.Add(minBoost + boostSteps * i);
                            }
                        }

                        _boost.Value = _masterVolumeControl.Boost;
                    }
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("EndpointPreviewHandler : MasterVolume - failed", Severity.Error, ex);
                }
            }
        }
		#endregion

        #region ctor
        /// <summary>
        /// If InitializeComponent throws, _channelBalance is never created, and BalanceAvailable
        /// stays false from then on.
        /// </summary>
        public EndpointPreviewHandler()
            : base("Endpoint Preview Handler")
        {
            try
            {
                InitializeComponent();
                _channelBalance = new ChannelBalance();
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.EndpointPreviewHandler.EndpointPreviewHandler()", Severity.Error, ex);
            }

        }

        #endregion

        #region method
        public override bool Connect(object objectToConnect)
        {
            try
            {
                // If the argument is not a MixerPageClient, this is null. With an endpoint set,
                // the configuration read below then throws and is only logged, and DataContext
                // stays unset.
                _mixerPageClient = objectToConnect as MixerPageClient;

                if (AudioEndPointItem != null)
                {

                    // The limiter is offered only when the configuration enables its message and
                    // the device IO config reports support for this endpoint's render device type.
                    IsAvailableHpLimiter = _mixerPageClient.ClientManager.Configuration.EnableHPLimiterMessage
                        && AudioEndPointItem.AudioFactory.DeviceIOConfig.get_IsHeadPhoneLimiterSupported(AudioEndPointItem.RenderDeviceType);
                    // The current limiter state is read only when DeviceType is 2. A failed read
                    // is logged on its own, so DataContext is still set.
                    if (IsAvailableHpLimiter && 2 == DeviceType)
                    {
                        try
                        {
                            SetPreviewAsChecked = AudioEndPointItem.AudioFactory.DeviceIOConfig.HeadPhoneLimiter;
                        }
                        catch (Exception ex)
                        {
                            SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.Connect()", 
                                Severity.Error, "Failed to get headphone limiter from IOCTRL", ex);
                        }
                    }
                }
                
                // Bindings in this control then resolve against its own dependency properties.
                DataContext = this;

            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.Connect()", Severity.Error, "Failed to initialize handler", ex);
            }
            // Connect reports true even when setup failed and was logged.
            return true;
        }

        public override void Refresh()
        {
        }

        public void Release()
        {
            // Every handler this control attached is removed here, so the endpoint's events and
            // the sliders no longer call into it.
            if (_audioEndpoint != null)
            {
                _audioEndpoint.OnVolumeChanged -= new SmartAudio.Core.Interfaces.VolumeChangedHandler(_audioEndpoint_OnVolumeChanged);
                _audioEndpoint.OnMasterVolumeControlChanged -= _audioEndpoint_OnMasterVolumeControlChanged;
            }
            if (_balance != null)
            {
                _balance.ValueChanged -= BalanceBar_ValueChanged;
            }

            if (_boost != null)
            {
                _boost.ValueChanged -= BoostBar_ValueChanged;
            }
        }
        #endregion

        #region EventHandlers

        #region Headphone limit
        private void PreviewEndpoint_Checked(object sender, RoutedEventArgs e)
        {
            if (IsAvailableHpLimiter)
            {
                // The checkbox ignores hit tests, so the Border's MouseDown toggles it; the
                // binding is one-way, so the state lives here and changes only once the device
                // has taken it.
                try
                {
                    AudioEndPointItem.AudioFactory.DeviceIOConfig.HeadPhoneLimiter = !SetPreviewAsChecked;
                    SetPreviewAsChecked = !SetPreviewAsChecked;

                    // Turning the limiter on sets the endpoint volume to the manager's threshold,
                    // whatever the volume was before. Turning it off leaves the volume alone.
                    if (SetPreviewAsChecked)
                        AudioEndPointItem.Volume = HeadPhoneLimiterMgr.Singleton.HeadPhoneLimitThreshold;
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.PreviewEndpoint_Checked()", 
                        Severity.Error, "Failed to set headphone limiter", ex);
                }
            }
        }
        #endregion

        // -------------- Boost and Balance event handlers ---------------
        #region

        void _audioEndpoint_OnMasterVolumeControlChanged(CxHDMasterVolumeControl masterVolumeControl)
        {
            // The update is queued on the application's dispatcher, so MasterVolume touches the
            // sliders on the UI thread whichever thread raised the event.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)(() =>
            {
                MasterVolume = masterVolumeControl;
            }));
        }

        void _audioEndpoint_OnVolumeChanged(double newValue, string context)
        {
            // The new value and the context are not used. The matching slider re-reads its state
            // from ChannelBalance or from the master volume control instead.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Action)(() =>
            {
                if (AudioEndPointItem.IsRenderEndPoint || AudioEndPointItem.IsMixerEndPoint)
                {
                    RefreshBalance();
                }
                else
                {
                    RefreshBoost();
                }
            }));
        }


        private void BalanceBar_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes smaller than 1e-10 are dropped, so a value that moved only by rounding is
            // not written to the channel.
            if (Math.Abs(e.OldValue - e.NewValue) > 1e-10)
            {
                _channelBalance.Value = Slider2Channel(e.NewValue);
            }
        }

        /// <summary>
        /// Scales a channel balance onto the slider range and rounds it. With a slider of 0 to 100
        /// and a channel range of 0 to 1, 0.5 becomes round(0 + 0.5 / 1 * 100) = 50. Returns 0 when
        /// balance is not shown.
        /// </summary>
        private double Channel2Slider(double channelVal)
        {
            double res = 0;
            if (BalanceAvailable)
            {
                res = Math.Round(_balance.Minimum + channelVal / (_channelBalance.Maximum - _channelBalance.Minimum) *
                            (_balance.Maximum - _balance.Minimum));
            }
            return res;
        }

        /// <summary>
        /// The inverse of Channel2Slider, without rounding. With the same ranges, slider 50 gives
        /// (50 - 0) / 100 * 1 = 0.5. Returns 0 when balance is not shown.
        /// </summary>
        private double Slider2Channel(double sliderVal)
        {
            double res = 0;
            if (BalanceAvailable)
            {
                res = (sliderVal - _balance.Minimum) / (_balance.Maximum - _balance.Minimum) *
                            (_channelBalance.Maximum - _channelBalance.Minimum);
            }
            return res;
        }

        private void RefreshBalance()
        {
            if (BalanceAvailable)
            {
                try
                {
                    // The handler is detached while the slider is set, so a value read from the
                    // device is not written straight back through BalanceBar_ValueChanged.
                    _balance.ValueChanged -= BalanceBar_ValueChanged;
                    _balance.Value = Channel2Slider(_channelBalance.Value);
                    _balance.ValueChanged += BalanceBar_ValueChanged;
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("EndpointPreviewHandler : RefreshBalance - failed", Severity.Error, ex);
                }
            }
        }

        /// <summary>
        /// The AudioEndPointItem setter decides the balance group's visibility. For endpoints that
        /// are neither render nor mixer this is false, and both conversions then return 0.
        /// </summary>
        private bool BalanceAvailable
        {
            get
            {
                return _balance != null && _channelBalance != null && _balanceGroup.Visibility == Visibility.Visible;
            }
        }

        private void BoostBar_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            if (_masterVolumeControl != null)
            {
                // After the write, the slider takes the value read back from the control, so it
                // shows what the control holds rather than the raw drag position.
                _masterVolumeControl.Boost = e.NewValue;

                _boost.Value = _masterVolumeControl.Boost;
            }
        }

        private void RefreshBoost()
        {
            try
            {
                // Uses the same detach, set, reattach order as RefreshBalance, so a device-driven
                // boost change is not echoed back to the control.
                _boost.ValueChanged -= BoostBar_ValueChanged;
                _boost.Value = _masterVolumeControl.Boost;
                _boost.ValueChanged += BoostBar_ValueChanged;
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("EndpointPreviewHandler : RefreshBoost - failed", Severity.Error, ex);
            }
        }

        #endregion
        #endregion

        #region Private Members
        /// <summary>
        /// Kept so its handlers can be removed when the endpoint is replaced and in Release.
        /// </summary>
        private AudioEndPointClient _audioEndpoint;
        /// <summary>
        /// Set by Connect, and only its configuration is read here.
        /// </summary>
        private MixerPageClient _mixerPageClient;

        private CxHDAudioChannelEnumeratorClass _audioChannelEnumerator;
        /// <summary>
        /// Created in the constructor. It is handed the enumerator and, for render and mixer
        /// endpoints, the master volume control.
        /// </summary>
        private ChannelBalance _channelBalance;
        private CxHDMasterVolumeControl _masterVolumeControl;

       
        #endregion
    }
}
