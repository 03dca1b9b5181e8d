/*
 * Feature module for the mixer page. It keeps the hardware audio factory taken from the feature
 * factory, exposes the mixer settings and a microphone endpoint slot, and forwards
 * restore-to-defaults to a callback that the page handler installs when it connects.
 */
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.MixerPage
{
    public class MixerPageClient : AudioFeatureClientModule
    {
        #region ctor
        public MixerPageClient(CxAudioFeatureFactory audioFactory)
            : base("Mixer Page Client", audioFactory)
        {
            _audioFactory = audioFactory.AudioFactory;
            IsRootItem = true;
        }
        #endregion

        #region Public Methods
        public override bool Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Restore the defaults. kind of following the sound client "pattern"
        /// </summary>
        /// <param name="smartAudioSettings"></param>
        /// <returns></returns>
        public override bool OnRestoreToDefaults(SmartAudioSettings smartAudioSettings)
        {
            // Defaults are restored only through the callback. With none registered, the call logs
            // a warning and reports false.
            if (RestoreDefaults != null)
            {
                RestoreDefaults();
                return true;
            }

            SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.MixerPageClient.OnRestoreToDefaults()", Severity.Warning, "Failed to restore mixer page defaults");
            return false;
        }

        /// <summary>
        /// Gets the Mixer settings
        /// </summary>
        public MixerSettings MixerSettings
        {
            get
            {
                // The cast throws InvalidCastException if the base factory is any other feature
                // factory type.
                return ((CxAudioFeatureFactory)AudioFeatureFactory).MixerSettings;
            }
        }


        #endregion 

        #region Delegates
        /// <summary>
        /// Restore to defaults callback
        /// </summary>
        public delegate void MixerPageDefaults();
        #endregion 

        public CxHDAudioFactory _audioFactory;

        /// <summary>
        /// Restore defaults function poiner
        /// </summary>
        public MixerPageDefaults RestoreDefaults;

        /// <summary>
        /// Plain storage with no change notification, and nothing in this class reads it.
        /// </summary>
        private CxHDAudioEndPoint _MICAudioEndPoint;
        public CxHDAudioEndPoint MICAudioEndPoint
        {
            get { return _MICAudioEndPoint; }
            set { _MICAudioEndPoint = value; }
        }

    }
}
