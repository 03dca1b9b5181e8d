/*
 * Feature client module for the misc page. It keeps the CxHDAudioFactory and, when one exists at
 * construction, the default capture endpoint. Restoring defaults is handed to a MiscPageDefaults
 * callback stored in RestoreDefaults; when none has been assigned, it logs and returns false.
 */
using System.Windows.Controls;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Audio.Endpoints;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.MiscPage
{
    class MiscPageClient : AudioFeatureClientModule
    {
        #region Fields
        /// <summary>
        /// OnRestoreToDefaults invokes this callback. While it is null, restoring defaults logs a
        /// message and returns false.
        /// </summary>
        public MiscPageDefaults RestoreDefaults;
        private CxHDAudioFactory _audioFactory;
        private CxHDAudioEndPoint _MICAudioEndPoint;
        #endregion

        #region properties
        public CxHDAudioEndPoint MICAudioEndPoint
        {
            get { return _MICAudioEndPoint; }
            set { _MICAudioEndPoint = value; }
        }
        #endregion

        #region construction
        public MiscPageClient(CxAudioFeatureFactory audioFactory)
            : base("Misc Page Client", audioFactory)
        {
            // Get the CxHDAudioFactory object
            _audioFactory = audioFactory.AudioFactory;

            // Both the default capture endpoint and its EndPoint are checked, so _MICAudioEndPoint
            // stays null when there is no capture device at construction. Afterwards it changes
            // only through the setter.
            if ((AudioEndPointClientEnumerator.DefaultCaptureEndpoint != null) 
                && (AudioEndPointClientEnumerator.DefaultCaptureEndpoint.EndPoint != null))
            {
                _MICAudioEndPoint = AudioEndPointClientEnumerator.DefaultCaptureEndpoint.EndPoint;
            }
            IsRootItem = true;
        }
        #endregion

        #region client module overwrite
        public override bool Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Restore all misc settings back to default
        /// </summary>
        /// <returns></returns>
        public override bool OnRestoreToDefaults(SmartAudioSettings smartAudioSettings)
        {
            if (RestoreDefaults != null)
            {
                RestoreDefaults();
                return true;
            }
            else
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageClient.OnRestoreToDefaults()" /* Not localizable */,
                    Severity.Info, "Failed to restore Misc page defaults");
                return false;
            }
        }
        #endregion

        public MixerSettings MixerSettings
        {
            // The cast throws InvalidCastException if the base class's factory is not a
            // CxAudioFeatureFactory.
            get { return ((CxAudioFeatureFactory)this.AudioFeatureFactory).MixerSettings; }
        }

        public delegate void MiscPageDefaults();
    }
}
