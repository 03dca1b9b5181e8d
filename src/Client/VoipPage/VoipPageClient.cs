/*
 * Feature module behind the VoIP page. At construction it scans the mixer's available capture
 * endpoints and keeps the first one whose device is a microphone, headset microphone or headphone
 * microphone, exposing it through MICAudioEndPoint. Restoring defaults is handed to whatever is
 * stored in the RestoreDefaults delegate. While that delegate is null, the restore fails with a
 * logged warning.
 */
using System;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio;

namespace SmartAudio.General.Client.VoipPage
{
    /// <summary>
    ///  The Client behind the VoipPageHandler.cs for the control pannel.
    /// </summary>
    internal class VoipPageClient : AudioFeatureClientModule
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

        public SmartAudio.Core.Audio.Endpoints.MixerSettings MixerSettings
        {

            get
            {
                // The base module's factory is cast each time this is read, so a factory that is
                // not a CxAudioFeatureFactory throws InvalidCastException here.
                return ((CxAudioFeatureFactory)AudioFeatureFactory).MixerSettings;
            }
        }
        #endregion

        #region Ctor
        public VoipPageClient(CxAudioFeatureFactory audioFactory) :
            base("Voip Page Client", audioFactory)
        {
            this._audioFactory = audioFactory.AudioFactory;

            try
            {
                foreach (SmartAudio.Core.Interfaces.IAudioEndPoint endpoint
                    in MixerSettings.EndPointEnumeratorCore.AvailableCaptureEndPoints)
                {
                    SmartAudio.Core.Client.AudioEndPointClient audioEndpoint = (SmartAudio.Core.Client.AudioEndPointClient)endpoint;
                    // Any exception in the loop, including one from this cast, ends the scan.
                    // Later endpoints go unchecked, and the catch only logs. An endpoint whose
                    // device object is not a capture device is skipped.
                    CxHDAudioCaptureDevice cxHDAudioEndPoint = audioEndpoint.EndPoint as CxHDAudioCaptureDevice;
                    if (cxHDAudioEndPoint == null)
                        continue;
                    // All three types are tested in one condition, so the pick depends on
                    // enumeration order, not on type. For example, if a headset microphone is
                    // listed before a built-in microphone, the headset microphone is kept.
                    if (cxHDAudioEndPoint.CaptureDeviceType == CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_MICROPHONE ||
                        CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_HEADSET_MICROPHONE == cxHDAudioEndPoint.CaptureDeviceType ||
                        CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_HEADPHONE_MICROPHONE == cxHDAudioEndPoint.CaptureDeviceType)
                    {
                        // If no endpoint matches, this line never runs and _MICAudioEndPoint stays
                        // null.
                        _MICAudioEndPoint = audioEndpoint.EndPoint;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                SmartAudio.Core.SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoipPageClient.VoipPageClient()",
                    SmartAudio.Core.Severity.ERROR,
                     ex.Message);
            }
            // This runs after the try block, so the module is a root item even when the scan
            // failed.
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
            // Same contract as VoiceEffectPageClient: the result is true only when a handler is
            // stored and has been called.
            if (RestoreDefaults != null)
            {
                RestoreDefaults();
                return true;
            }
            SmartAudio.Core.SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoipPageClient.OnRestoreToDefaults()",
                                               SmartAudio.Core.Severity.WARNING,
                                                 "Failed to restore VoiceEffects page defaults");
            return false;

        }


        #endregion

        #region Calls the page event handler to restore defaults
        public delegate void VoipPageDefaults();
        /// <summary>
        /// A plain delegate field: assigning it replaces any earlier handler, and null makes
        /// OnRestoreToDefaults return false.
        /// </summary>
        public VoipPageDefaults RestoreDefaults;
        #endregion
    }


}
