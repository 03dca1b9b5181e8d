using System;
using System.Collections.Generic;
using System.Globalization;
using CxHDAudioAPILib;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core
{
    /// <summary>
    /// The one place where the application's shared objects meet: configuration, settings,
    /// mediator, driver factory, client modules and the command line.
    /// </summary>
    public class ClientManager : IClientManager
    {
        #region Singleton
        private static readonly Lazy<ClientManager> _instance = new Lazy<ClientManager>(() => new ClientManager());

        public static ClientManager Instance
        {
            get { return _instance.Value; }
        }
        #endregion

        #region Members
        private SmartAudioSettings _settings;
        private CxHDAudioFactory _audioFactory;
        #endregion

        #region Properties
        public Mediator Mediator { get; } = new Mediator();

        public SmartAudioConfiguration Configuration
        {
            get { return SmartAudioConfiguration.Instance; }
        }

        /// <summary>
        /// The user's settings, loaded from the default place on first use.
        /// </summary>
        public SmartAudioSettings Settings
        {
            get { return _settings ?? (_settings = SmartAudioSettings.Load(SmartAudioSettings.DefaultPath)); }
            set { _settings = value; }
        }

        /// <summary>
        /// The driver factory. The driver's report that microphone effects changed is passed on as
        /// MicEffectsSupportedChecked.
        /// </summary>
        public CxHDAudioFactory AudioFactory
        {
            get { return _audioFactory; }
            set
            {
                if (_audioFactory != null)
                {
                    _audioFactory.MicEffectsChanged -= OnMicEffectsChanged;
                }
                _audioFactory = value;
                if (_audioFactory != null)
                {
                    _audioFactory.MicEffectsChanged += OnMicEffectsChanged;
                }
            }
        }

        public CommandLine CmdLine { get; } = new CommandLine();

        /// <summary>
        /// The UI culture name; setting it switches the culture that localized resources are read
        /// in, for this thread and threads started later.
        /// </summary>
        public string CurrentLocale
        {
            get { return CultureInfo.CurrentUICulture.Name; }
            set
            {
                CultureInfo culture = CultureInfo.GetCultureInfo(value);
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
        }

        public AudioJackEnumerator AudioJackEnumerator { get; set; }

        public ApplicationControllerBase ApplicationController { get; set; }

        public List<AudioFeatureClientModule> ClientModules { get; } = new List<AudioFeatureClientModule>();

        public static bool IsJapanese
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"; }
        }

        public static bool IsChinese
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh"; }
        }

        public static bool IsI2SCodecEnabled
        {
            get { return SmartAudioConfiguration.Instance.I2SCodecEnabled; }
        }
        #endregion

        #region Private methods
        private void OnMicEffectsChanged(string deviceId)
        {
            Mediator.NotifyColleagues(Mediator.Messages.MicEffectsSupportedChecked, deviceId);
        }
        #endregion
    }

    /// <summary>
    /// The application's command line. "/ShowPage:&lt;page&gt;" asks for the page whose handler has
    /// that FriendlyName, for example "/ShowPage:Voip Page".
    /// </summary>
    public class CommandLine
    {
        private const string ShowPageSwitch = "/ShowPage:";

        public string ShowPage { get; set; } = string.Empty;

        public void Parse(string[] args)
        {
            foreach (string arg in args)
            {
                if (arg.StartsWith(ShowPageSwitch, StringComparison.OrdinalIgnoreCase))
                {
                    ShowPage = arg.Substring(ShowPageSwitch.Length).Trim('"', ' ');
                }
            }
        }
    }
}
