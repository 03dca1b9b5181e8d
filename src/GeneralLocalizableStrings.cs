/*
 * Holds the client's localized UI strings as instance properties, each reading a generated
 * resource entry. A static constructor creates one shared instance and registers it with the
 * string table base. Lookups by key can then resolve against NamedStrings without building a
 * table.
 */
using System;
using SmartAudio.Localization;
using SmartAudio.Localization.Properties;
using SmartAudio.Core;

namespace SmartAudio.General
{
    /// <summary>
    /// This class is a localization lookup for strings specific to this client.  Typically
    /// what is shown here is what is specific to this client.
    /// </summary>
    public class GeneralLocalizableStrings : SmartAudioStringTable
    {
        #region Default CTOR
        /// <summary>
        /// A static constructor runs once, before the type is first used. So NamedStrings is set
        /// and registered before any caller can read it.
        /// </summary>
        static GeneralLocalizableStrings()
        {
            // The instance is stored before registration, so NamedStrings already holds the
            // registered table.
            NamedStrings = new GeneralLocalizableStrings();
            RegisterStringTable(NamedStrings);  //register this so other objects can lookup string keys without having to create an instance of the table.
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This named instance of the GeneralLocalizableStrings is registered with the base so that when the base attempts to 
        /// lookup string lists that are not found, it can use the versions found here.
        /// </summary>
        public static GeneralLocalizableStrings NamedStrings { get; set; }

        /// <summary>
        /// Each getter reads Resources again on every access, and nothing is cached here. A string
        /// fetched after the resources change reflects the change.
        /// </summary>
        public string OK { get { return Resources.SA_OK; } }

        public string Cancel { get { return Resources.SA_CANCEL; } }

        public string Close { get { return Resources.SA_XAML_Close; } }

        public string Minimize { get { return Resources.SA_XAML_Minimize; } }

        #region Jack Handling

        /// <summary>
        /// The jack retasking labels name the device chosen for a jack. An empty jack shows the
        /// generic unknown label instead of a device name.
        /// </summary>
        public string JackPoupupMessage { get { return Resources.SA_MSG_WhichDevicePlugged; } }

        public string DisableJackConfirmation { get { return Resources.SA_DisableJackConfirmationPopup; } }

        public string JackRetaskHeadphone { get { return Resources.SA_CHeadPhones; } }

        public string JackRetaskHeadset { get { return Resources.SA_MISC_Headset; } }

        public string JackRetaskMicrophone { get { return Resources.SA_Microphone; } }

        public string JackRetaskFrontSpeakers { get { return Resources.SA_FrontSpeakers; } }

        /// <summary>
        /// Built from two entries. Each is trimmed, then the two are joined with a slash, so
        /// "Center " and " Subwoofer" give "Center/Subwoofer" with no stray spaces.
        /// </summary>
        public string JackRetaskCenterSpeakers { get { return Resources.SA_Center.Trim() + "/" + Resources.SA_Subwoofer.Trim(); } }

        public string JackRetaskRearSpeakers { get { return Resources.SA_Surround; } }

        public string JackRetaskLineIN { get { return Resources.SA_LineIn; } }

        /// <summary>
        /// Line out is labeled with the speaker-out resource, not a dedicated line-out entry.
        /// </summary>
        public string JackRetaskLineOut { get { return Resources.SA_SpeakerOut; } }

        public string JackRetaskEmpty { get { return Resources.SA_LBL_Unknown; } }

        #endregion

        public string VolumeMixer { get { return Resources.SA_XAML_VolumeMixer; } }

        public string Volume { get { return Resources.SA_HDR_Volume; } }

        public string Mute { get { return Resources.SA_Mute; } }  

        public string MicrophoneBoost { get { return Resources.SA_MicrophoneBoost; } }

        public string BoostInput { get { return Resources.SA_BoostInput; } }

        /// <summary>
        /// DefaultDevice and DefaultComDevice hold the two set-as-default actions: the general
        /// default device and the default communication device.
        /// </summary>
        public string DefaultDevice { get { return Resources.SA_SetAsDefault; } }

        public string DefaultComDevice { get { return Resources.SA_SetAsDefaultCommunicationDevice; } }

        public string NotPluggedIn { get { return Resources.SA_XAML_TT_Device_Unplugged; } }

        public string MainVolume { get { return Resources.SA_MainVolume; } }

        public string RecordingVolume { get { return Resources.SA_LBL_RecordingVolume; } }

        public string Playback { get { return Resources.SA_Playback; } }

        public string Recording { get { return Resources.SA_Record; } }

        /// <summary>
        /// AdvancedSettings returns the plain settings resource, so its text matches the general
        /// settings label.
        /// </summary>
        public string AdvancedSettings { get { return Resources.SA_Settings; } }

        public string WindowsSoundProperties { get { return Resources.SA_WindowsSoundProperties; } }

        public string LaunchMicrosoftSoundControl { get { return Resources.SA_LaunchMicrosoftSoundControlPanel; } }

        public string DefaultSettings { get { return Resources.SA_DefaultSettings; } }

        public string RestoreAllSettings { get { return Resources.SA_Restore_All_Settings_to_Their_Default_Values; } }

        public string Launch { get { return Resources.SA_Launch; } }

        public string Enable { get { return Resources.SA_Enable; } }

        public string Disable { get { return Resources.SA_Disable; } }

        public string Restore { get { return Resources.SA_XAML_Restore; } }

        public string JackRetasking { get { return Resources.SA_JackRetasking; } }

        public string JackRetaskingDesc { get { return Resources.SA_JackRetaskingDesc; } }

        public string Languages { get { return Resources.SA_LANGUAGE; } }

        /// <summary>
        /// The SA3_ prefix exists only on the property name. It reads the playback multistreaming
        /// description entry.
        /// </summary>
        public string SA3_PlaybackMultiStreamingDesc { get { return Resources.SA_PlaybackMultiStreamingDesc; } }

        public string PlaybackMultiStreaming { get { return Resources.SA_EnablePlaybackMultiStreaming; } }

        public string EnableMultiStreaming { get { return Resources.SA_EnableMultiStreaming; } }

        public string MultiStreamingDesc { get { return Resources.SA_MultiStreamingDesc; } }

        /// <summary>
        /// Both version labels end in " : ", so a caller appends only the version value, e.g. label
        /// + " : " + "1.0".
        /// </summary>
        public string DriverVersion { get { return Resources.SA_IFDRIVERVERSION + " : "; } }

        public string AudioSoftwareVer { get { return Resources.AudioSoftwareVersion + " : "; } }

        public string About { get { return Resources.SA_About; } }

        public string VoiceEffects { get { return Resources.SA_XAML_VoiceEffects; } }

        public string EnableSSP { get { return Resources.CNXT_SSP_ENABLE_AUDIOSMART_SSP; } }

        public string OptimizeMicrophone { get { return Resources.CNXT_SSP_OPTIMIZE_MY_MICROPHONE_FOR; } }

        public string SspPrivateAngleMode { get { return Resources.CNXT_SSP_PRIVATE_ANGLE_MODE; } }

        public string SspMultiAngleMode { get { return Resources.CNXT_SSP_MULTI_ANGLE_MODE; } }

        public string SspConferenceMode { get { return Resources.CNXT_SSP_CONFERENCE_MODE; } }

        /// <summary>
        /// SspVoiceRecognition and VoiceRecognition return the same resource entry under two
        /// property names.
        /// </summary>
        public string SspVoiceRecognition { get { return Resources.SA_VOICE_RECOGNITION; } }

        public string PrivateChat { get { return Resources.SA_XAML_PrivateChat; } }

        public string ConferenceRoom { get { return Resources.SA_CONFERENCE_ROOM; } }

        public string VOIP { get { return Resources.SA_VOICE_OVER_IP; } }

        public string VoiceRecording { get { return Resources.SA_VOICE_RECORDING; } }

        /// <summary>
        /// The Description properties are short feature names for noise reduction on microphone and
        /// speaker, echo cancellation and far-field pickup. They read their own resource entries,
        /// which are not description texts.
        /// </summary>
        public string DescriptionMicNR { get { return Resources.SA_MICNR; } }

        public string DescriptionSpeakerNR { get { return Resources.SA_CHKSPNOISERED; } }

        public string DescriptionAEC { get { return Resources.SA_XAML_AcousticEchoCancellation; } }

        public string DescriptionFarFieldPickup { get { return Resources.FM_ForteMedia_FarFieldPickup; } }

        public string VoiceRecognition { get { return Resources.SA_VOICE_RECOGNITION; } }

        public string KeySuppression { get { return Resources.SA_ForteMedia_KeySuppression; } }

        public string BeamForming { get { return Resources.SA_BEAMFORMING; } }

        /// <summary>
        /// Labels for the classic and multistream modes.
        /// </summary>
        public string ClassicMode { get { return Resources.SA_XAML_CLASSIC; } }

        public string MultiStreamMode { get { return Resources.SA_XAML_MULTISTREAM; } }

        #endregion
    }
}
