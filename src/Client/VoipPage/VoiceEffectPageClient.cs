/*
 * Feature module behind the voice effect page. It takes the default capture endpoint at
 * construction, and when defaults are restored it calls whatever handler is stored in the
 * RestoreDefaults delegate.
 */
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio;

namespace SmartAudio.General.Client.VoipPage
{
    internal class VoiceEffectPageClient : AudioFeatureClientModule
    {
        #region Members
        CxHDAudioFactory _audioFactory = null;
        CxHDAudioEndPoint _MICAudioEndPoint;
        #endregion

        #region Properties
        public CxHDAudioEndPoint MICAudioEndPoint
        {
            get
            {
                return _MICAudioEndPoint;
            }
            set
            {
                _MICAudioEndPoint = value;
            }
        }
        #endregion

        #region Ctor
        public VoiceEffectPageClient(CxAudioFeatureFactory audioFactory) :
            base("Voice Effect Page Client", audioFactory)
        {
            this._audioFactory = audioFactory.AudioFactory;

            // Both the default endpoint and its device object are checked. With no default capture
            // device, _MICAudioEndPoint stays null and construction still succeeds.
            if (SmartAudio.Core.Client.AudioEndPointClientEnumerator.DefaultCaptureEndpoint != null)
            {
                if (SmartAudio.Core.Client.AudioEndPointClientEnumerator.DefaultCaptureEndpoint.EndPoint != null)
                {
                    _MICAudioEndPoint = SmartAudio.Core.Client.AudioEndPointClientEnumerator.DefaultCaptureEndpoint.EndPoint;
                }
            }
            IsRootItem = true;

        }
        #endregion

        #region Virtual function
        public override bool Initialize()
        {
            return base.Initialize();
        }

        public override bool OnRestoreToDefaults(SmartAudioSettings smartAudioSettings)
        {
            // RestoreDefaults is assigned in VoiceEffectPageHandler.Connect. Until then it is
            // null, so this logs a warning and returns false instead of restoring.
            if (RestoreDefaults != null)
            {
                RestoreDefaults();
                return true;
            }
            SmartAudio.Core.SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoiceEffectPageClient.OnRestoreToDefaults()",
                                               SmartAudio.Core.Severity.WARNING,
                                                 "Failed to restore VoiceEffects page defaults");
            return false;

        }


        #endregion

        #region Calls the page event handler to restore defaults
        public delegate void VoiceEffectPageDefaults();
        /// <summary>
        /// This is a public field, not an event, so each assignment replaces any earlier handler.
        /// </summary>
        public VoiceEffectPageDefaults RestoreDefaults;
        #endregion
    }

}
