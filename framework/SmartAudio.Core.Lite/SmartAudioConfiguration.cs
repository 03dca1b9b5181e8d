/*
 * Instance loads the settings file from the program's base directory on first use and returns that
 * same object afterwards. Load deserializes the XML with XmlSerializer, matching elements to
 * property names. If reading fails, it logs the error and returns an object with default values.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace SmartAudio.Core
{
    /// <summary>
    /// The application's features, read once from SmartAudioConfiguration.xml beside the program.
    /// Without the file every feature is off.
    /// </summary>
    public class SmartAudioConfiguration
    {
        public const string FileName = "SmartAudioConfiguration.xml";

        /// <summary>
        /// Lazy's default thread-safe mode runs Load once, even if several threads read Instance
        /// first. Later edits to the file are not picked up.
        /// </summary>
        private static readonly Lazy<SmartAudioConfiguration> _instance =
            new Lazy<SmartAudioConfiguration>(() => Load(Path.Combine(AppContext.BaseDirectory, FileName)));

        public static SmartAudioConfiguration Instance
        {
            get { return _instance.Value; }
        }

        public static SmartAudioConfiguration Load(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    // XmlSerializer needs the public parameterless constructor and the public
                    // settable properties below.
                    return (SmartAudioConfiguration)new XmlSerializer(typeof(SmartAudioConfiguration)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.Core.SmartAudioConfiguration.Load()", Severity.Error, "Failed to read " + path, ex);
                // A missing file also arrives here and is logged as an error. The defaults are
                // false for the flags, null for the strings and 0 for AudioSmartCapabilities.
                return new SmartAudioConfiguration();
            }
        }

        #region Features
        public string ApplicationTitle { get; set; }
        public string ApplicationTooltip { get; set; }
        public bool StandAlongMode { get; set; }
        public bool ShowJackRetaskingButton { get; set; }
        public bool EnabledIntMicMuteAll { get; set; }
        public bool EnableHPLimiterMessage { get; set; }
        public bool EnableMixerPageMasterSliders { get; set; }
        public bool MonitorHardwarePlaybackMuteButton { get; set; }
        public bool MonitorHardwareCaptureMuteButton { get; set; }
        public bool MonitorSACmdNotifyRegistry { get; set; }
        public bool EnabledMultiStreamMode { get; set; }
        public bool EnableResetTuning { get; set; }
        public bool VoipAsrDemoMode { get; set; }
        public bool I2SCodecEnabled { get; set; }

        /// <summary>
        /// One bit per AudioSmart SSP mode the VoIP page offers (1, 2, 4, 8).
        /// </summary>
        public int AudioSmartCapabilities { get; set; }
        #endregion
    }
}
