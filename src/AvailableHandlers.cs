namespace SmartAudio.General
{
    /// <summary>
    /// UniqueIDs of the handlers; MainWindow.xaml ListBoxItem Tag values must equal these strings
    /// exactly, because page switching compares them.
    /// </summary>
    public class AvailableHandlers
    {
        /// <summary>
        /// The Main Window Handler UniqueID
        /// </summary>
        public const string MainHandler = "Main Window Handler";
        
        /// <summary>
        /// The MixerPage UniqueID
        /// </summary>
        public const string MixerPage = "Mixer Page";

        /// <summary>
        /// The VoipPage UniqueID
        /// </summary>
        public const string VoipPage = "Voip Page";

        /// <summary>
        /// The AudioDirectorPage UniqueID
        /// </summary>
        public const string AudioDirectorPage = "Audio Director Page";

        /// <summary>
        /// The MiscPage UniqueID
        /// </summary>
        public const string MiscPage = "Misc Page";

        /// <summary>
        /// The VoiceEffectPage UniqueID
        /// </summary>
        public const string VoiceEffectPage = "Voice Effect Page";
    }
}
