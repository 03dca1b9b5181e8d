// Stand-in for the audio driver's COM API (CxHDAudioAPILib): the enumerations the driver reports.
namespace CxHDAudioAPILib
{
    public enum CxJackPluginStatus
    {
        CxJackUnplugged,
        CxJackPlugged
    }

    /// <summary>Both speaker spellings name the same device type; headphone is 2.</summary>
    public enum CxRenderDeviceType
    {
        CxRenderDeviceType_Speaker = 1,
        CXRENDERDEVICETYPE_SPEAKER = CxRenderDeviceType_Speaker,
        CXRENDERDEVICETYPE_HEADPHONE = 2
    }

    public enum CxCaptureDeviceType
    {
        CX_CAPTURE_DEVICE_TYPE_MICROPHONE = 1,
        CX_CAPTURE_DEVICE_TYPE_HEADSET_MICROPHONE,
        CX_CAPTURE_DEVICE_TYPE_HEADPHONE_MICROPHONE,
        CxCaptureDeviceType_Digital,
        CxCaptureDeviceType_Input,
        CxCaptureDeviceType_StereoMix
    }

    /// <summary>The legacy (classic) mode serializes the outputs.</summary>
    public enum CxHDAudioAudioDirectorMode
    {
        CxDirectorModeLegacy,
        CXHDAUDIOAUDIODIRECTORMODE_SERIALIZE = CxDirectorModeLegacy,
        CxDirectorModeConcurrent,
        CXHDAUDIOAUDIODIRECTORMODE_AUD_EXTSPEAKER,
        CXHDAUDIOAUDIODIRECTORMODE_AUD_SERIALIZE
    }

    public enum CxAudioSmartSSPStatus
    {
        SSP_VALUE_DISABLED = 0,
        SSP_VALUE_ENABLED = 1,
        SSP_VALUE_GENERAL = 2,
        SSP_VALUE_ENVIRONMENT = 3,
        SSP_VALUE_PERSONIZATION = 4,
        SSP_VALUE_VOICE = 5,
        CX_SMARTSSP_STATUS_BEAMFORMING = 0x10,
        ENR_ON = 0x20,
        FM_STATUS_ON = 0x40
    }

    public enum CxVOIPMode
    {
        CxVOIPMode_Normal,
        CxVOIPMode_PrivateChatRoom,
        CxVOIPMode_ConferenceRoom
    }

    public enum NewEndPointChange
    {
        EndPointAdded,
        EndPointRemoved,
        EndPointStateChanged
    }

    /// <summary>What a retaskable jack can be set to serve.</summary>
    public enum CxJackFunction
    {
        Empty,
        Headphone,
        Headset,
        Microphone,
        FrontSpeakers,
        CenterSubwoofer,
        RearSpeakers,
        LineIn,
        LineOut
    }
}
