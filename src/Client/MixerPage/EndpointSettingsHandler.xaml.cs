/*
 * Drives one endpoint panel of the mixer page, binding a volume slider, a mute box and
 * default/communications toggles to an AudioEndPointClient and keeping them in step with the
 * device. Connect registers mediator callbacks, hooks the item's volume, mute and master-control
 * events through the AudioEndPointItem setter, builds the preview handler and applies mixer
 * defaults to a first-seen device; Disconnect removes the registrations and hooks. Device events
 * are marshalled to the dispatcher before they touch controls. Master-slider messages move this
 * endpoint's volume by a ratio, with _precisionVolume carrying the running value between messages.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using CxHDAudioAPILib;
using Microsoft.Win32;
using SmartAudio.Core;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Client;
using SmartAudio.Core.CxHDAudioAPIHandlers;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.SmartAudioAPIHandlers;
using SmartAudio.General.Core.Resources.Themes.Templates.Controls;
using static SmartAudio.Core.ClientManager;
using static SmartAudio.Core.GlobalDefinitions;
using static SmartAudio.Core.Mediator;
using static SmartAudio.Core.SmartAudioLog;
using static SmartAudio.Core.WinSDKHelpers.RegistryUtils;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;

namespace SmartAudio.General.Client.MixerPage
{
    /// <summary>
    /// Interaction logic for EndpointSettingsHandler.xaml
    /// </summary>
    public partial class EndpointSettingsHandler : Handler
    {
        #region Fields

        /// <summary>
        /// Built in Connect from the item's master volume control; RestoreDefaults reads its
        /// BoostStep to turn the default gain setting into a boost value.
        /// </summary>
        private MicrophoneBoost _boost;
        private MixerPageClient _mixerPageClient;
        public EndpointVM _vmEndpoint;
        /// <summary>
        /// The mediator callbacks are kept in fields so Disconnect can pass the same delegate
        /// instances to Unregister that Connect passed to Register.
        /// </summary>
        private Action<object> _mediatorSetDefaultEndpoint;
        private Action<object> _mediatorSetCommEndpoint;
        private Action<object> _mediatorRefreshMixerEndPoint;
        private Action<object> _mediatorMasterPlaybackSliderChanged;
        private Action<object> _mediatorMasterCaptureSliderChanged;
        private Action<object> _mediatorMasterPlaybackMuteChanged;
        private Action<object> _mediatorMasterCaptureMuteChanged;
        private Action<object> _mediatorGlobalMicMuteChanged;
        private AudioEndPointClient _audioEndPointItem;
        /// <summary>
        /// Running volume in percent for master-slider updates; it keeps the accumulated value
        /// between successive master messages and is reseeded from the device when a master slider
        /// is clicked or defaults are restored.
        /// </summary>
        private double _precisionVolume;
        /// <summary>
        /// True only while UpdateVolumeFromMaster writes Volume, so the Volume setter leaves
        /// _precisionVolume alone during that write.
        /// </summary>
        private bool _updatingVolumefromMaster;
        public CxHDMasterVolumeControl _masterVolumeControl;
        /// <summary>
        /// Last dB value written through VolumeDb; the getter returns this cached value and does
        /// not read the device.
        /// </summary>
        private double _volumeDb;
        private ICxHDVolumeControl _volumeControl;

        #endregion Fields

        #region Events
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Gaining focus marks the panel selected; neither this handler nor OnMouseDown ever clears
        /// the selection.
        /// </summary>
        private void OnGotFocusEvent(object sender, RoutedEventArgs e)
        {
            // IsSelected writes straight into _vmEndpoint, so this throws if the view model was
            // not created in the constructor.
            IsSelected = true;
            if (SelectionChanged != null)
            {
                SelectionChanged(this, IsSelected);
            }
        }

        public void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsSelected = true;
            if (SelectionChanged != null)
            {
                SelectionChanged(this, IsSelected);
            }
        }
        #endregion Events

        /// <summary>
        /// Both checked flags default to false and are only raised in Connect when the device
        /// already holds that default role; SetDefaultEndpoint and SetCommEndpoint later copy the
        /// device state in either direction.
        /// </summary>
        public static readonly DependencyProperty SetDefaultAsCheckedProperty = DependencyProperty.Register("SetDefaultAsChecked", typeof(bool), typeof(EndpointSettingsHandler), new PropertyMetadata(false));
        public static readonly DependencyProperty SetCommAsCheckedProperty = DependencyProperty.Register("SetCommAsChecked", typeof(bool), typeof(EndpointSettingsHandler), new PropertyMetadata(false));

        #region Dragging

        // This method is what is called when the title is clicked. This is what enables the dragging the title

        public void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            // Mouse capture is released first and the message is sent to the application's main
            // window handle rather than to this panel, so the main window is what responds to the
            // press.
            ReleaseCapture();
            SendMessage(new WindowInteropHelper(Application.Current.MainWindow).Handle, 0xA1, 0x2, 0);
        }

        #endregion Dragging

        #region Public Methods and Operators

        /// <summary>
        /// isPlayback decides which master-slider direction the slider belongs to, and
        /// thisIsTheOnlyEndpoint hides the communications box and also blocks the set-as-default
        /// toggle.
        /// </summary>
        public EndpointSettingsHandler(MixerPageClient client, bool isPlayback, bool thisIsTheOnlyEndpoint)
        {
            try
            {
                // These fields are set before InitializeComponent so they already hold values
                // while the XAML controls are created.
                _mixerPageClient = client;
                IsPlaybackEndpoint = isPlayback;
                HideCommunicationBox = thisIsTheOnlyEndpoint;
                InitializeComponent();
                _vmEndpoint = new EndpointVM();
                AlternateColor = 3;
                // The slider is tagged 1 for playback and 2 for capture from the constructor
                // argument; Connect later replaces IsPlaybackEndpoint with the item's own render
                // flag but does not change this tag.
                _volumeSlider.EndpointSlider = IsPlaybackEndpoint ? 1 : 2;
            }
            catch (Exception e)
            {
                // Any failure here is only logged, so the panel can exist without its view model
                // or slider setup and later calls will fail on those members.
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.EndpointSettingsHandler()", Severity.Error, e);
            }
        }

        /// <summary>
        /// Provides access to AudioClient as an AudioEndPointClient.  
        /// </summary>
        public AudioEndPointClient AudioEndPointItem
        {
            get
            {
                return _audioEndPointItem;
            }
            set
            {
                // The handlers leave the previous item before they are added to the new one, so
                // each device event runs once, also when the same item is assigned again.
                ReleaseAudioEndPointItem();
                // A null value throws on the next line, after the handlers were already removed
                // from the previous item.
                _audioEndPointItem = value;
                // Setting MasterVolumeControl also rebinds the slider and mute box and pulls the
                // slider range through VolumeControl.
                MasterVolumeControl = AudioEndPointItem.EndPoint.MasterVolume as CxHDMasterVolumeControl;
                AudioEndPointItem.OnVolumeChanged += _audioEndPointItem_OnVolumeChanged;
                AudioEndPointItem.OnMuted += _audioEndPointItem_OnMuted;
                AudioEndPointItem.OnMasterVolumeControlChanged += _audioEndPointItem_OnMasterVolumeControlChanged;
            }
        }

        [DefaultValue(false)]
        public bool EnableDeviceTypeIcon { get; set; }

        public int DeviceType
        {
            get
            {
                // Returns 0 when no view model exists; otherwise the code Connect computed.
                if (_vmEndpoint != null)
                {
                    return _vmEndpoint.DeviceType;
                }
                return 0;
            }
        }

        public override bool Connect(object objectToConnect)
        {
            try
            {

                // Each callback ignores its parameter and re-reads device state, so one broadcast
                // refreshes every connected panel.
                _mediatorSetDefaultEndpoint = param => SetDefaultEndpoint();
                _mediatorSetCommEndpoint = param => SetCommEndpoint();
                _mediatorRefreshMixerEndPoint = param => RefreshMixerEndPoint();

                ClientManager.Instance.Mediator.Register(Messages.SetAsDeviceClientDefault, _mediatorSetDefaultEndpoint);
                ClientManager.Instance.Mediator.Register(Messages.SetAsCommClientDefault, _mediatorSetCommEndpoint);
                ClientManager.Instance.Mediator.Register(Messages.RefreshUI, _mediatorRefreshMixerEndPoint);

                // Master-slider and global-mic callbacks are registered only when their
                // configuration flags are on; Disconnect reads the same flags to decide what to
                // unregister.
                if (ClientManager.Instance.Configuration.EnableMixerPageMasterSliders)
                {
                    _mediatorMasterPlaybackSliderChanged = param => UpdateVolumeFromMaster((MasterVolumeMute)param, true);
                    _mediatorMasterCaptureSliderChanged = param => UpdateVolumeFromMaster((MasterVolumeMute)param, false);
                    _mediatorMasterPlaybackMuteChanged = param => UpdatePlaybackMuteFromMaster((bool)param);
                    _mediatorMasterCaptureMuteChanged = param => UpdateCaptureMuteFromMaster((bool)param);
                    ClientManager.Instance.Mediator.Register(Messages.MasterSliderPlaybackChanged, _mediatorMasterPlaybackSliderChanged);
                    ClientManager.Instance.Mediator.Register(Messages.MasterSliderCaptureChanged, _mediatorMasterCaptureSliderChanged);
                    ClientManager.Instance.Mediator.Register(Messages.MasterSliderPlaybackMuteChanged, _mediatorMasterPlaybackMuteChanged);
                    ClientManager.Instance.Mediator.Register(Messages.MasterSliderCaptureMuteChanged, _mediatorMasterCaptureMuteChanged);
                }

                if (ClientManager.Instance.Configuration.EnabledIntMicMuteAll)
                {
                    _mediatorGlobalMicMuteChanged = param => UpdateGlobalMicMute((bool)param);
                    ClientManager.Instance.Mediator.Register(Messages.GlobalMicMuteChanged, _mediatorGlobalMicMuteChanged);
                }

                // This is here because the font size of _endPointLabel has been changed to a lower variable within the style.
                _endPointLabel.FontSize = (IsJapanese ? 14 : IsChinese ? 15 : 18);

                base.Connect(objectToConnect);

                // AudioClient is read only after base.Connect(objectToConnect) has run; if it is
                // not an AudioEndPointClient the setter throws, the catch below logs it and
                // Connect still returns true.
                AudioEndPointItem = AudioClient as AudioEndPointClient;
                _boost = new MicrophoneBoost(AudioEndPointItem.MasterVolumeControl);

                _volumeSlider.DataContext = this;
                _muteSpeaker.DataContext = AudioEndPointItem;
                _muteMic.DataContext = AudioEndPointItem;

                if (_vmEndpoint != null)
                {
                    _imgIcon.DataContext = _vmEndpoint;
                    _vmEndpoint.EndPointName = AudioEndPointItem.DisplayName;

                    // A speaker render endpoint with a headphone present while the audio director
                    // is in serialize mode is shown with device type 2 instead of its own render
                    // type.
                    if (AudioEndPointItem.IsRenderEndPoint &&
                        AudioEndPointItem.AudioFactory.DeviceIOConfig.HeadphonePresent &&
                        AudioEndPointItem.RenderDeviceType == CxRenderDeviceType.CXRENDERDEVICETYPE_SPEAKER &&
                        AudioEndPointItem.AudioFactory.AudioDirector.AudioDirectorMode == CxHDAudioAudioDirectorMode.CXHDAUDIOAUDIODIRECTORMODE_SERIALIZE)
                    {
                        _vmEndpoint.DeviceType = 2;
                    }
                    else
                    {
                        // Render endpoints use their render type value; capture endpoints OR in
                        // 0x1000, so capture type 3, for example, becomes 0x1003 (4099).
                        _vmEndpoint.DeviceType = AudioEndPointItem.IsRenderEndPoint
                            ? (int)AudioEndPointItem.RenderDeviceType
                            : (int)AudioEndPointItem.CaptureDeviceType | 0x1000;
                    }
                }

                // Must run after DeviceType is set above, because the preview copies DeviceType
                // from the view model.
                InitEndpointPreview();

                // Seeds the running master-slider value with the device volume so the first master
                // message starts from the real level.
                _precisionVolume = AudioEndPointItem.Volume;

                _endPointLabel.Text = AudioEndPointItem.EndPointName;
                _endPointLabel.ToolTip = AudioEndPointItem.DisplayName;

                // Intercept the text for VoipAsr demo.
                if (SmartAudioConfiguration.Instance.VoipAsrDemoMode)
                {
                    // In demo mode, USB endpoints whose display name contains the given text have
                    // their label and tooltip replaced with fixed text.
                    if (AudioEndPointItem.IsUsbEndPoint && AudioEndPointItem.DisplayName.Contains("HP Dock Audio"))
                    {
                        _endPointLabel.Text = "Dock Headphones";
                        _endPointLabel.ToolTip = "Dock Headphones";
                    }
                }

                toggleDefault.DataContext = this;
                // From here on the item's render flag decides playback versus capture, whatever
                // the constructor was given.
                IsPlaybackEndpoint = AudioEndPointItem.IsRenderEndPoint;
                _buttonContainer.DataContext = AudioEndPointItem.IsPluggedIN;

                // The checked flags start false, so only a device that already holds a default
                // role needs them raised here.
                if (AudioEndPointItem.EndPoint.DefaultEndPoint)
                {
                    SetDefaultAsChecked = true;
                }

                if (AudioEndPointItem.EndPoint.DefaultCommEndPoint)
                {
                    SetCommAsChecked = true;
                }

                //Apply default volume settings if the device is first exist

                if (AudioEndPointItem.isFirstExist)
                {
                    // Mixer defaults are loaded and applied only when the item reports it exists
                    // for the first time.
                    var defaults = new RestoreDefaultsClient(AudioEndPointItem.AudioFactory);
                    defaults.GetMixerDefaults();
                    RestoreDefaults(defaults);
                }

            }
            catch (Exception e)
            {
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.OnInitializeHandler()", Severity.Error, "Failed to initialize handler", e);
            }

            // Returns true whether or not initialization succeeded; failures show only in the log.
            return true;
        }

        private void InitEndpointPreview()
        {
            try
            {
                // Any earlier preview is released before a new one is made, so reconnecting does
                // not leave two previews attached to the item.
                if (PreviewHandler != null)
                {
                    PreviewHandler.Release();
                    PreviewHandler = null;
                }

                PreviewHandler = new EndpointPreviewHandler();
                PreviewHandler.AudioEndPointItem = AudioEndPointItem;
                PreviewHandler.DeviceType = DeviceType;
                // A direct cast, not as, so a channel enumerator of another type throws and ends
                // up in the catch below.
                PreviewHandler.AudioChannelEnumerator = (CxHDAudioChannelEnumeratorClass)AudioEndPointItem.EndPoint.Channels;
                PreviewHandler.MasterVolume = AudioEndPointItem.EndPoint.MasterVolume as CxHDMasterVolumeControl;
                PreviewHandler.Connect(_mixerPageClient);
            }
            catch (Exception)
            {
                // The exception object is not logged here, only the endpoint's friendly name.
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.Connect()", Severity.Error, "Failed to Initialize Preview for " + AudioEndPointItem.FriendlyName);
            }
        }

        public override bool Disconnect()
        {
            // The slider is disconnected first, before the mediator registrations are removed.
            _volumeSlider.Disconnect();

            ClientManager.Instance.Mediator.Unregister(Messages.SetAsDeviceClientDefault, _mediatorSetDefaultEndpoint);
            ClientManager.Instance.Mediator.Unregister(Messages.SetAsCommClientDefault, _mediatorSetCommEndpoint);
            ClientManager.Instance.Mediator.Unregister(Messages.RefreshUI, _mediatorRefreshMixerEndPoint);

            if (ClientManager.Instance.Configuration.EnableMixerPageMasterSliders)
            {
                ClientManager.Instance.Mediator.Unregister(Messages.MasterSliderPlaybackChanged, _mediatorMasterPlaybackSliderChanged);
                ClientManager.Instance.Mediator.Unregister(Messages.MasterSliderCaptureChanged, _mediatorMasterCaptureSliderChanged);
                ClientManager.Instance.Mediator.Unregister(Messages.MasterSliderPlaybackMuteChanged, _mediatorMasterPlaybackMuteChanged);
                ClientManager.Instance.Mediator.Unregister(Messages.MasterSliderCaptureMuteChanged, _mediatorMasterCaptureMuteChanged);
            }

            if (ClientManager.Instance.Configuration.EnabledIntMicMuteAll)
            {
                ClientManager.Instance.Mediator.Unregister(Messages.GlobalMicMuteChanged, _mediatorGlobalMicMuteChanged);
            }

            // The device events and the preview are released too; Connect hooks the item and
            // makes a new preview again.
            ReleaseAudioEndPointItem();
            if (PreviewHandler != null)
            {
                PreviewHandler.Release();
            }
            // The preview is released but PreviewHandler keeps its reference; InitEndpointPreview
            // releases it again before replacing it on the next Connect.
            return base.Disconnect();
        }

        /// <summary>
        /// Removes this panel's handlers from the device events of the current endpoint item.
        /// </summary>
        private void ReleaseAudioEndPointItem()
        {
            // Null on the first assignment, so there is nothing to unhook then.
            if (_audioEndPointItem != null)
            {
                _audioEndPointItem.OnVolumeChanged -= _audioEndPointItem_OnVolumeChanged;
                _audioEndPointItem.OnMuted -= _audioEndPointItem_OnMuted;
                _audioEndPointItem.OnMasterVolumeControlChanged -= _audioEndPointItem_OnMasterVolumeControlChanged;
            }
        }

        public void UpdateVolumeFromMaster(MasterVolumeMute slider, bool isPlayback)
        {
            try
            {
                // Only update volume of slider type that master slider is corresponding to
                if ((isPlayback && !IsPlaybackEndpoint) || (!isPlayback && IsPlaybackEndpoint)) return;

                // These HPSlider flags mark that a master slider was clicked; the running value
                // then restarts from this endpoint's own volume instead of the accumulated one.
                if ((isPlayback && HPSlider._updatePlaybackPosition) || (!isPlayback && HPSlider._updateCapturePosition))
                {
                    // If master slider has been clicked, start off at this endpoint's current volume
                    _precisionVolume = AudioEndPointItem.Volume;
                }

                // Adjust volume according to ratio
                _precisionVolume += (isPlayback ? _volumeSlider._changeRatioPlayback : _volumeSlider._changeRatioCapture) * slider.changeLength;

                // Limit volume to 0-100 values
                if (_precisionVolume < 0) _precisionVolume = 0;
                else if (_precisionVolume > 100) _precisionVolume = 100;

                // For master slider clicks, do not allow for volumes to go above master volume
                if (_precisionVolume > slider.volume) _precisionVolume = slider.volume;

                // After the clamps the value is inside 0 to 100 unless the master volume itself is
                // below 0.
                if (_precisionVolume >= 0 && _precisionVolume <= 100)
                {
                    _updatingVolumefromMaster = true;
                    // The write goes through the Volume setter and so to the device; with the flag
                    // set the setter leaves _precisionVolume as computed here.
                    Volume = _precisionVolume;
                    _updatingVolumefromMaster = false;
                }
            }
            catch (Exception exception)
            {
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.UpdatePlaybackVolumeFromMaster", Severity.Error, "Exception error setting volume from master for: " + AudioEndPointItem.DisplayName, exception);
            }
        }

        public void UpdatePlaybackMuteFromMaster(bool mute)
        {
            if (IsPlaybackEndpoint)
            {
                // Playback panels set both the device mute and the checkbox; capture panels ignore
                // this message.
                Mute = mute;
                MuteControl.IsChecked = mute;
            }
        }

        public void UpdateCaptureMuteFromMaster(bool mute)
        {
            if (!IsPlaybackEndpoint)
            {
                Mute = mute;
                MuteControl.IsChecked = mute;
            }
        }

        /// <summary>
        /// Mutes/Unmutes all capture endpoints when using global mic muting
        /// </summary>
        private void UpdateGlobalMicMute(bool mute)
        {
            // Only capture panels follow the global mic mute, and only while the feature is
            // enabled; the checkbox is not touched here.
            if (ClientManager.Instance.Configuration.EnabledIntMicMuteAll &&
                !IsPlaybackEndpoint)
            {
                Mute = mute;
            }

        }

        /// <summary>
        /// Display UI device state change, mostly likely cause is known due to
        /// Audio Director State change.
        /// </summary>
        private void RefreshMixerEndPoint()
        {
            try
            {
                // The broadcast goes out only when the checkbox disagrees with the device, so a
                // refresh with nothing changed sends no message; a null IsChecked also counts as
                // different.
                if (MuteControl.IsChecked != Mute)
                {
                    MuteControl.IsChecked = Mute;
                    ClientManager.Instance.Mediator.NotifyColleagues(IsPlaybackEndpoint ? Messages.RefreshPlaybackDevice : Messages.RefreshCaptureDevice);
                }
            }
            catch (Exception ex)
            {
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RefreshMixerEndPoint()", Severity.Error, "Exception error for: " + AudioEndPointItem.DisplayName, ex);
            }
        }

        #region Device Defaults/Default Endpoint for communications

        public bool SetDefaultAsChecked
        {
            get
            {
                return (bool)GetValue(SetDefaultAsCheckedProperty);
            }
            set
            {
                SetValue(SetDefaultAsCheckedProperty, value);
            }
        }

        private void SetDefaultEndpoint_Checked(object sender, RoutedEventArgs e)
        {
            // Set it to default if it isn't so...
            if (!HideCommunicationBox && AudioEndPointItem.IsPluggedIN && !AudioEndPointItem.EndPoint.DefaultEndPoint)
            {
                AudioEndPointItem.EndPoint.DefaultEndPoint = true;
                // The broadcast reaches every connected panel's SetDefaultEndpoint, so each
                // re-reads its device flag; the previous default's box clears and this one's box
                // sets.
                _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.SetAsDeviceClientDefault, null);
            }

            // The box never toggles itself: it shows the device's state through its binding.
            e.Handled = true;
        }



        public void SetDefaultEndpoint()
        {
            // Copies the device's default flag into the bound property in either direction.
            SetDefaultAsChecked = AudioEndPointItem.EndPoint.DefaultEndPoint;
        }

        public bool SetCommAsChecked
        {
            get
            {
                return (bool)GetValue(SetCommAsCheckedProperty);
            }
            set
            {
                SetValue(SetCommAsCheckedProperty, value);
            }
        }

        private void SetCommEndpoint_Checked(object sender, RoutedEventArgs e)
        {
            // Set it to default if it isn't so...
            if (AudioEndPointItem.IsPluggedIN && !AudioEndPointItem.EndPoint.DefaultCommEndPoint)
            {
                AudioEndPointItem.EndPoint.DefaultCommEndPoint = true;
                // Every connected panel then runs SetCommEndpoint and re-reads its own
                // communications flag.
                _mixerPageClient.ClientManager.Mediator.NotifyColleagues(Messages.SetAsCommClientDefault, null);
            }

            // Marked handled as in the default toggle; the box reflects the device flag through
            // SetCommAsChecked.
            e.Handled = true;
        }

        public void SetCommEndpoint()
        {
            SetCommAsChecked = AudioEndPointItem.EndPoint.DefaultCommEndPoint;
        }

        #endregion

        #endregion Public Methods and Operators

        #region Properties


        public int AlternateColor { get; set; }

        public bool IsPlaybackEndpoint { get; set; }

        public EndpointPreviewHandler PreviewHandler { get; private set; }

        public bool HideCommunicationBox { get; set; }

        public bool IsSelected
        {
            get
            {
                // Reads and writes the view model directly, with no null check.
                return _vmEndpoint.IsSelected;
            }
            set
            {
                _vmEndpoint.IsSelected = value;
            }
        }

        public CxHDMasterVolumeControl MasterVolumeControl
        {
            get
            {
                return _masterVolumeControl;
            }
            set
            {
                // The DataContexts are reassigned so the slider and mute bindings re-evaluate
                // against the new control; VolumeControl then pulls the slider's range from it.
                _masterVolumeControl = value;
                _volumeSlider.DataContext = this;
                MuteControl.DataContext = this;
                VolumeControl = value as ICxHDVolumeControl;
            }
        }

        /// <summary>
        /// Volume in % ,DB in class
        /// </summary>
        public double Volume
        {
            get
            {
                // Volume is stored on the endpoint item; this property only adds the
                // _precisionVolume bookkeeping on writes.
                return AudioEndPointItem.Volume;
            }
            set
            {
                AudioEndPointItem.Volume = value;
                if (!_updatingVolumefromMaster)
                {
                    // Update cached value of volume if not from updating master
                    _precisionVolume = value;
                }
            }
        }

        public CheckBox MuteControl
        {
            get
            {
                // Chooses the speaker box for render devices and the microphone box otherwise, so
                // mute updates reach the box that matches the device.
                return AudioEndPointItem.IsRenderDevice ? _muteSpeaker : _muteMic;
            }
        }

        private void UpdateVolumeRegistry(double volume)
        {
            AudioEndPointItem.UpdateVolumeRegistry(volume);
        }

        public double VolumeDb
        {
            get
            {
                return _volumeDb;
            }
            set
            {
                _volumeDb = value;
                // Throws when no master volume control is set; RestoreDefaults catches this and
                // tries its fallbacks.
                _masterVolumeControl.VolumeDb = _volumeDb;
            }
        }

        public bool Mute
        {
            get
            {
                return AudioEndPointItem.Mute;
            }
            set
            {
                // Writes the device mute; the mute event handler then refreshes the checkbox and
                // sends the related notifications.
                AudioEndPointItem.Mute = value;
            }
        }

        #region control _volumeSlider binding

        public ICxHDVolumeControl VolumeControl
        {
            get
            {
                return _volumeControl;
            }
            set
            {
                try
                {
                    _volumeControl = value;

                    // A null control leaves the slider's previous range in place.
                    if (_volumeControl == null)
                        return;

                    double mMin = 0;
                    double mMax = 0;
                    // The slider's Minimum and Maximum come from the control's reported range, so
                    // the slider cannot be moved past what the device accepts.
                    _volumeControl.GetRange(out mMin, out mMax);

                    _volumeSlider.Minimum = mMin;
                    _volumeSlider.Maximum = mMax;
                }
                catch (Exception ex)
                {
                    Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.VolumeControl:set", Severity.Error, ex);
                }
            }
        }
        #endregion

        #endregion Properties

        #region Event Handlers

        private void _audioEndPointItem_OnMasterVolumeControlChanged(CxHDMasterVolumeControl masterVolumeControl)
        {
            // Queued asynchronously on the application dispatcher, since the setter rebinds UI
            // controls and the event may arrive on another thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                MasterVolumeControl = masterVolumeControl;
            }));
        }

        private void _audioEndPointItem_OnMuted(int bValue, string context)
        {
            // Invoke waits until the UI update finishes; the event's value and context are ignored
            // because OnMuteChange re-reads state from the item.
            Dispatcher.Invoke(new MuteChangeHandler(OnMuteChange), DispatcherPriority.Normal);
        }

        private void _audioEndPointItem_OnVolumeChanged(double newValue, string context)
        {
            Dispatcher.Invoke(new VolumeChangeHandler(OnVolumeChange), DispatcherPriority.Normal);
        }

        private void OnMuteChange()
        {
            // Pulls the device mute into the checkbox before other panels are told to refresh.
            MuteControl.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            ClientManager.Instance.Mediator.NotifyColleagues(IsPlaybackEndpoint ? Messages.RefreshPlaybackDevice : Messages.RefreshCaptureDevice);

            Mute = Mute;

            // Only the default playback endpoint reports mute changes to the master mute control.
            if (ClientManager.Instance.Configuration.EnableMixerPageMasterSliders && IsPlaybackEndpoint && AudioEndPointItem.EndPoint.DefaultEndPoint)
            {
                ClientManager.Instance.Mediator.NotifyColleagues(Messages.MasterMuteChanged);
            }

            // Global Mic Off/On: enable global mute.
            if (ClientManager.Instance.Configuration.EnabledIntMicMuteAll &&
                !IsPlaybackEndpoint &&
                AudioEndPointItem.EndPoint.IsCallario &&
                !AudioEndPointItem.IsExtMicConnected)
            {
                // The capture mute is stored in the registry as 0 or 1; only a capture endpoint
                // with no external mic connected writes it.
                WriteInt32(RegistryHive.LocalMachine, AppMixerKey, GlobalMuteStatusCaptureRegValue, Convert.ToInt32(Mute));
                if (AudioEndPointItem.EndPoint.DefaultEndPoint)
                {
                    // Only the default capture endpoint broadcasts, and the other capture panels
                    // follow through UpdateGlobalMicMute.
                    ClientManager.Instance.Mediator.NotifyColleagues(Messages.GlobalMicMuteChanged, Mute);
                }
            }
        }

        private void OnVolumeChange()
        {
            // Guards against a volume event arriving before the XAML controls exist.
            if (_volumeSlider == null)
                return;

            // Pulls the new device volume into the slider before the limiter check, which may
            // change it again.
            _volumeSlider.GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();

            try
            {
                // Head Phone Limiter, show warning message
                if (_mixerPageClient.ClientManager.Configuration.EnableHPLimiterMessage &&
                    IsPlaybackEndpoint &&
                    AudioEndPointItem.AudioFactory.DeviceIOConfig.get_IsHeadPhoneLimiterSupported(AudioEndPointItem.RenderDeviceType))
                {
                    var mode = AudioEndPointItem.AudioFactory.AudioDirector.AudioDirectorMode;
                    // The limiter applies to a headphone endpoint, or to another render endpoint
                    // while a headphone is present and the director mode is neither ext-speaker
                    // nor serialize.
                    if (CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE == AudioEndPointItem.RenderDeviceType ||
                        (mode != CxHDAudioAudioDirectorMode.CXHDAUDIOAUDIODIRECTORMODE_AUD_EXTSPEAKER &&
                        mode != CxHDAudioAudioDirectorMode.CXHDAUDIOAUDIODIRECTORMODE_AUD_SERIALIZE &&
                        AudioEndPointItem.AudioFactory.DeviceIOConfig.HeadphonePresent))
                    {
                        if (AudioEndPointItem.AudioFactory.DeviceIOConfig.HeadPhoneLimiter)
                        {
                            // When the volume fails the limit check it is set back to the
                            // threshold and the slider is refreshed a second time to show it.
                            if (!HeadPhoneLimiterMgr.Singleton.HeadPhoneLimitCheck(Volume))
                            {
                                // limit volume to threshold
                                MasterVolumeControl.Volume = HeadPhoneLimiterMgr.Singleton.HeadPhoneLimitThreshold;
                                _volumeSlider.GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.OnVolumeChange", Severity.Error, e);
            }

            // update master slider. Unregistered if master sliders is disabled
            if (_mixerPageClient.ClientManager.Configuration.EnableMixerPageMasterSliders)
            {
                // The current volume is written to the registry only while master sliders are
                // enabled.
                UpdateVolumeRegistry(Volume);
            }
        }

        public void RestoreDefaults(RestoreDefaultsClient defaults)
        {
            try
            {
                // Defaults are applied only to Callario endpoints or, with the I2S codec enabled,
                // to Intel endpoints; every other endpoint skips straight to the master-slider
                // refresh at the end.
                if (AudioEndPointItem.EndPoint.IsCallario || (IsI2SCodecEnabled && AudioEndPointItem.EndPoint.IsIntel))
                {
                    // Stays 0.0 when the endpoint matches none of the types below.
                    double defVolume = 0.0;

                    // Checked in this order: stereo mixer, line-in, microphone, then playback; the
                    // first match supplies the default.
                    if (AudioEndPointItem.IsMixerEndPoint)
                    {
                        defVolume = defaults.InitialWaveOutMixCapturePos;
                        Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, "StereoMixer volume = " + AudioEndPointItem.Volume + " Endpoint=" + AudioEndPointItem.DisplayName);
                    }
                    else if (AudioEndPointItem.IsLineInEndPoint)
                    {
                        defVolume = defaults.InitialLineInCapturePos;
                        Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, "LineIn volume = " + AudioEndPointItem.Volume + " Endpoint=" + AudioEndPointItem.DisplayName);
                    }
                    else if (AudioEndPointItem.IsMicrophoneEndPoint)
                    {
                        try
                        {
                            // The boost is the default gain setting times the step size, so 2
                            // steps of 10 would give 20; a failure is logged and the volume
                            // default is still applied.
                            AudioEndPointItem.MasterVolumeControl.Boost = RestoreDefaultsClient.DefGainSettings * _boost.BoostStep;
                            Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, "boost = " + AudioEndPointItem.MasterVolumeControl.Boost + " Endpoint=" + AudioEndPointItem.DisplayName);
                        }
                        catch (Exception ex)
                        {
                            Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Warning, "Exception error setting boost -> " + AudioEndPointItem.DisplayName, ex);
                        }



                        defVolume = defaults.InitialMicCapturePos;
                        Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, "Capture volume = " + AudioEndPointItem.Volume + " Endpoint=" + AudioEndPointItem.DisplayName);
                    }
                    else if (AudioEndPointItem.IsPlaybackEndPoint)
                    {
                        defVolume = AudioEndPointItem.IsHeadphone ? defaults.InitialHeadphonePos : defaults.InitialMasterPlaybackPos;
                        Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, (AudioEndPointItem.IsHeadphone ? "Headphone volume = " : "Speaker volume = ") + AudioEndPointItem.Volume + " Endpoint=" + AudioEndPointItem.DisplayName);
                    }

                    if (AudioEndPointItem.IsPluggedIN)
                    {
                        try
                        {
                            // The default is first tried as a dB value on the master control.
                            VolumeDb = defVolume;
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Warning, "Exception error setting default volume -> " + AudioEndPointItem.DisplayName, ex);
                                // Second try with the value rounded away from zero, so -12.5
                                // becomes -13.
                                VolumeDb = Math.Round(defVolume, MidpointRounding.AwayFromZero);
                                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Warning, AudioEndPointItem.DisplayName + " Volume reset from " + defVolume + " dB to " + VolumeDb + " dB");
                            }
                            catch (Exception ex1)
                            {
                                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Warning, "Exception second error setting default volume -> " + AudioEndPointItem.DisplayName, ex1);
                                // Last resort sets a percentage default from the mixer client
                                // instead of a dB value.
                                Volume = AudioEndPointItem.mixerClient.GetDefaultVolume(AudioEndPointItem.IsPlaybackEndPoint, AudioEndPointItem.IsHeadphone);
                            }
                        }

                        // Original code just sets master volume, now set the channels, as well.
                        foreach (AudioChannelVolume channelVolume in AudioEndPointItem.AvailableChannels)
                        {
                            // Every available channel is set to the master percentage that
                            // resulted from the dB write.
                            channelVolume.Volume = Volume;
                        }

                        double tmpVolume = Volume;

                        // Writing the value back through the setter also stores it in
                        // _precisionVolume.
                        Volume = tmpVolume;
                        Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Information, "Default Volume = " + tmpVolume + "% -> " + AudioEndPointItem.DisplayName);

                        // Give the system a chance to finish all the volume setting events.
                        // Then unmute (ined case is to create a negative edge for global mute caused a problem in IHS API.
                        if (Mute)
                        {
                            // The short pause gives the volume events time to settle before the
                            // unmute.
                            System.Threading.Thread.Sleep(20);
                            Mute = false;
                        }
                    }
                    else
                    {
                        // An unplugged endpoint gets the percentage default and is unmuted, but
                        // only while master sliders are enabled.
                        if (_mixerPageClient.ClientManager.Configuration.EnableMixerPageMasterSliders && !AudioEndPointItem.IsPluggedIN)
                        {
                            Volume = AudioEndPointItem.mixerClient.GetDefaultVolume(IsPlaybackEndpoint, AudioEndPointItem.IsHeadphone);
                            Mute = false;
                        }
                    }
                }

                if (_mixerPageClient.ClientManager.Configuration.EnableMixerPageMasterSliders)
                {
                    // The running value is reseeded from the restored volume and the matching
                    // master slider is sent this slider's info.
                    _precisionVolume = Volume;
                    ClientManager.Instance.Mediator.NotifyColleagues(IsPlaybackEndpoint ? Messages.RefreshPlaybackSlider : Messages.RefreshCaptureSlider, _volumeSlider.SliderInfo);
                }
            }
            catch (Exception ex)
            {
                Log("SmartAudio.General.Client.MixerPage.EndpointSettingsHandler.RestoreDefaults()", Severity.Error, ex);
            }
        }

        public override void Refresh()
        {
            // Re-reads mute and volume from the bindings' sources into the controls without
            // changing the device.
            MuteControl.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
            _volumeSlider.GetBindingExpression(RangeBase.ValueProperty).UpdateTarget();
        }

        #endregion Event Handlers
    }
}
