namespace SmartAudio.General
{
    /// <summary>
    /// UniqueIDs of the client modules; values are matched as exact strings, so renaming one breaks
    /// lookups.
    /// </summary>
    public class AvailableClientModules
    {
        /// <summary>
		/// The MixerPage Client UniqueID
		/// </summary>
	    public const string MixerPageClient = "Mixer Page Client";

        /// <summary>
        /// The VoipPage Client UniqueID
        /// </summary>
        public const string VoipPageClient = "Voip Page Client";

        /// <summary>
        /// The AudioDirectorPage Client UniqueID
        /// </summary>
        public const string AudioDirectorPageClient = "Audio Director Page Client";

        /// <summary>
        /// The MiscPage Client UniqueID
        /// </summary>
        public const string MiscPageClient = "Misc Page Client";

        /// <summary>
        /// The VoiceEffectPage Client UniqueID
        /// </summary>
        public const string VoiceEffectPageClient = "Voice Effect Page Client";
    }
}
