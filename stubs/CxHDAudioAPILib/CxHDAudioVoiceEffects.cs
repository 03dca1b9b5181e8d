// Stand-in for the audio driver's COM API (CxHDAudioAPILib): the codec's voice effects, each flag
// and the VoIP mode held as plain state.
namespace CxHDAudioAPILib
{
    public class CxHDAudioVoiceEffects
    {
        public CxHDAudioVoiceEffects(bool forteMediaSettings)
        {
            ForteMediaSettings = forteMediaSettings;
            BeamFormingEnabled = true;
        }

        public bool ForteMediaSettings { get; }
        public bool BeamFormingEnabled { get; }
        public bool VoiceRecognition { get; set; }
        public bool FM_KeyboardNoiseSuppression { get; set; }
        public bool FM_FarFieldPickUp { get; set; }
        public bool MicrophoneNoiseReduction { get; set; }
        public bool SpeakerNoiseReduction { get; set; }
        public bool AcousticEchoCanceller { get; set; }
        public bool BeamForming { get; set; }
        public bool VoiceRecording { get; set; }
        public bool VoiceOverIP { get; set; }
        public CxVOIPMode VoiceOverIPMode { get; set; }
    }

    public class CxHDAudioVoiceEffectsClass : CxHDAudioVoiceEffects
    {
        public CxHDAudioVoiceEffectsClass(bool forteMediaSettings) : base(forteMediaSettings)
        {
        }
    }
}
