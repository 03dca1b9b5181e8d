/*
 * Builds the audio application's object graph when the host calls Initialize, and supplies the
 * fixed answers the base controller asks for. Initialize creates the driver factory, publishes it
 * on ClientManager, and wraps it in a feature factory. That feature factory is passed to the four
 * page clients, and the driver factory also feeds the jack enumerator behind the headphone popup.
 * Headphone status changes from the driver factory are turned into a mediator broadcast. The
 * window size, title, tooltip and style come from the overridden properties.
 */
using System;
using SmartAudio.General.Client.MixerPage;
using SmartAudio.Core;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Client;
using SmartAudio.General.Client.MiscPage;
using SmartAudio.General.Client.VoipPage;
using SmartAudio.General.Client.JackHandling;
using static SmartAudio.Core.Mediator;
using CxHDAudioAPILib;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.Enums;

namespace SmartAudio.General
{
    /// <summary>
    /// This controls the initialization of your application.
    /// </summary>
    public sealed class ApplicationController : ApplicationControllerBase
    {
        #region Private Members
        private CxAudioFeatureFactory _audioFeatureFactory;
        private GlobalSessionData _globalSessionData;
        private CxHDAudioFactory _hdAudioFactory;
        private IModelTrace _modelTrace;
        private SmartAudioSettings _smartAudioSettings;
        private SpeakerProperty _speakerProperty;
        private MixerPageClient _clientMixerPage;
        private VoipPageClient _clientVoipPage;
        private MiscPageClient _clientMiscPage;
        private VoiceEffectPageClient _clientVoiceEffectPage;
        private AudioJackEnumerator _jackEnumerator;
        private HPJackPopupHandler _audioJackPopupHandler;
        private JackEnumeratorHandler _jackEnumeratorHandler;
        public AudioJackPopupClient _audioJackPopupClient;
        /// <summary>
        /// Match the 762 by 573 rect that MainWindow passes to its base; DefaultWindowWidth and
        /// DefaultWindowHeight return them as doubles.
        /// </summary>
        int _defaultWindowWidth = 762;
        int _defaultWindowHeight = 573;
        #endregion

        #region Console Interface
		/// <summary>Default constructor.</summary>
        public ApplicationController()
        {
            ApplicationName = "Audio Controls Application";
            _globalSessionData = new GlobalSessionData();
            CornerRadiusX = 0;
            CornerRadiusY = 0;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Creates the driver factory and everything built on it: the feature factory, the page
        /// clients and the jack handling. The settings and the driver factory are handed to the
        /// client manager, where the pages find them.
        /// </summary>
        public override void Initialize()
        {
            // Base initialization runs first, and everything below reads ClientManager after it.
            base.Initialize();
            _smartAudioSettings = ClientManager.Settings;
            _modelTrace = new ModelTrace();
            _speakerProperty = new SpeakerProperty();

            _hdAudioFactory = new CxHDAudioFactory();
            // Subscribed before the factory is published or wrapped, so status changes raised from
            // here on reach the mediator.
            _hdAudioFactory.HeadphoneStatusChanged += OnAudioFactory_HeadphoneStatusChanged;
            // The driver factory is stored on ClientManager before the feature factory is built,
            // and that feature factory receives the same ClientManager.
            ClientManager.AudioFactory = _hdAudioFactory;
            _audioFeatureFactory = new CxAudioFeatureFactory(_hdAudioFactory, _modelTrace, ClientManager);

            // All four page clients are constructed on the same feature factory before any of them
            // is initialized, and Initialize then runs in this fixed order.
            _clientMixerPage = new MixerPageClient(_audioFeatureFactory);
            _clientVoipPage = new VoipPageClient(_audioFeatureFactory);
            _clientVoiceEffectPage = new VoiceEffectPageClient(_audioFeatureFactory);
            _clientMiscPage = new MiscPageClient(_audioFeatureFactory);
            _clientMixerPage.Initialize();
            _clientVoipPage.Initialize();
            _clientVoiceEffectPage.Initialize();
            _clientMiscPage.Initialize();

            _jackEnumerator = new AudioJackEnumerator(_hdAudioFactory);
            // Published on ClientManager before the popup client and handlers are built on the
            // same enumerator.
            ClientManager.AudioJackEnumerator = _jackEnumerator;
            _audioJackPopupClient = new AudioJackPopupClient(_jackEnumerator);
            _audioJackPopupHandler = new HPJackPopupHandler(_audioJackPopupClient);
            // The handler gets ShowPopup as a delegate, so jack events seen by the enumerator
            // reach the popup without the handler holding the popup object.
            _jackEnumeratorHandler = new JackEnumeratorHandler(_jackEnumerator, _audioJackPopupHandler.ShowPopup);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Receives status of headphone jack
        /// </summary>
        /// <param name="newStatus">new headphone jack status</param>
        private void OnAudioFactory_HeadphoneStatusChanged(CxJackPluginStatus newStatus)
        {
            // The new status is not forwarded. Colleagues receive only the message and must read
            // the headphone state themselves.
            ClientManager.Instance.Mediator.NotifyColleagues(Messages.HeadphoneStatusChanged);
        }
        #endregion

        #region Public overrides
        public override SmartAudioWindowStyle ApplicationWindowStyle
        {
            // A constant style, so the host always places the window as a tile pinned to the
            // bottom.
            get { return SmartAudioWindowStyle.ApplicationAsTilePinnedBottom; }
        }

        public override string ApplicationName
        {
            // Read from configuration on every access, so title and tooltip follow the loaded
            // configuration and nothing is cached here.
            get { return ClientManager.Configuration.ApplicationTitle; }
        }

        public override string ApplicationTooltip
        {
            get { return ClientManager.Configuration.ApplicationTooltip; }
        }

        public override bool IsSystemTrayOptionAvailable
        {
            // These overrides return constants: the tray option is always offered, demo mode is
            // never enforced, and Callario devices are always reported present.
            get { return true; }
        }

        public override double DefaultWindowWidth
        {
            get { return _defaultWindowWidth; }
        }

        public override double DefaultWindowHeight
        {
            get { return _defaultWindowHeight; }
        }

        public override bool EnforceDemoMode
        {
            get { return false; }
        }

        public override bool AreTargetCallarioDevicesPresent
        {
            get { return true; }
        }
        #endregion
    }
}
