/*
 * Load deserializes the file, or builds a default object if the file is absent or unreadable, and
 * only then records FilePath. Each setter stores its value and calls Save, which rewrites the
 * whole file. XmlSerializer fills properties through these same setters while FilePath is still
 * null, so loading triggers no writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SmartAudio.Core
{
    /// <summary>
    /// The user's settings, kept as XML under the user's application-data folder and saved each
    /// time a value changes.
    /// </summary>
    public class SmartAudioSettings
    {
        #region Members
        /// <summary>
        /// A single serializer for this type is built once and shared by Load and Save.
        /// </summary>
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SmartAudioSettings));
        /// <summary>
        /// Starts as empty rather than null, and the setter keeps it that way.
        /// </summary>
        private string _selectedLocale = string.Empty;
        private bool _overrideCurrentLocale;
        private int _sspMode;
        private bool _silentRecordDone;
        #endregion

        public static string DefaultPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SmartAudio", "SmartAudioSettings.xml"); }
        }

        /// <summary>
        /// Where Save writes; a settings object that was not loaded from a file is not saved.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; private set; }

        #region Settings
        public string SelectedLocale
        {
            get { return _selectedLocale; }
            // Null becomes empty, so the getter never returns null.
            set { _selectedLocale = value ?? string.Empty; Save(); }
        }

        public bool OverrideCurrentLocale
        {
            get { return _overrideCurrentLocale; }
            set { _overrideCurrentLocale = value; Save(); }
        }

        public int SspMode
        {
            get { return _sspMode; }
            set { _sspMode = value; Save(); }
        }

        public bool SilentRecordDone
        {
            get { return _silentRecordDone; }
            set { _silentRecordDone = value; Save(); }
        }

        /// <summary>
        /// Device IDs of the endpoints already seen, so defaults are applied to a new one only.
        /// </summary>
        public List<string> KnownEndpoints { get; set; } = new List<string>();
        #endregion

        #region Load and save
        public static SmartAudioSettings Load(string path)
        {
            SmartAudioSettings settings = null;
            try
            {
                // A missing file is not treated as an error: defaults are used and nothing is
                // logged.
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        settings = (SmartAudioSettings)Serializer.Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.Core.SmartAudioSettings.Load()", Severity.Error, "Failed to read " + path, ex);
            }

            // A read that threw leaves settings null, so an unreadable file also gives defaults.
            settings = settings ?? new SmartAudioSettings();
            // FilePath is set only after deserialization, so the setters fired while reading could
            // not save. From here on, every setter saves.
            settings.FilePath = path;
            return settings;
        }

        /// <summary>
        /// Adding to or removing from KnownEndpoints calls no setter, so those changes reach the
        /// file only on the next Save call.
        /// </summary>
        public bool Save()
        {
            // An object created with new has no FilePath and is never written.
            if (FilePath == null)
            {
                return false;
            }

            try
            {
                // Creates the SmartAudio folder on the first save; this does nothing if the folder
                // already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                // File.Create truncates the existing file, so each save replaces the file's whole
                // content.
                using (FileStream stream = File.Create(FilePath))
                {
                    Serializer.Serialize(stream, this);
                }
                return true;
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.Core.SmartAudioSettings.Save()", Severity.Error, "Failed to write " + FilePath, ex);
                return false;
            }
        }
        #endregion
    }
}
