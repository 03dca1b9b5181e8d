/*
 * Offers two languages, each a display label mapped to a locale code, and keeps the chosen locale
 * in ClientManager settings, reached through the owning feature enumerator. The settings hold the
 * real state. The private field only caches the last label resolved or set.
 */
using System;
using SmartAudio.Core.Client;
using SmartAudio.Core;
using SmartAudio.Localization.Properties;

namespace SmartAudio.General
{
	/// <summary>This handles the language selection</summary>
    public class LanguageSelection : ItemSelector<string, string>
    {
        private GeneralFeatureEnumerator _briveriaFeatureClient;
        /// <summary>
        /// Starts at the English label, so the getter has a value to return before settings hold a
        /// locale.
        /// </summary>
        private string _selectedValue = Resources.SA_ENGLISH;

        public LanguageSelection(GeneralFeatureEnumerator briveriaFeatureClient)
            : base("LanguageSelection", null)
        {
            try
            {
                _briveriaFeatureClient = briveriaFeatureClient;

                // Keys are display labels and values are locale codes. The getter and setter
                // translate between the two with LookupKeyFromValue and LookupValueFromKey.
                AddItem(Resources.SA_ENGLISH, "en-US");
                AddItem(Resources.SA_CHINESEPRC, "zh-Hans");
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.LanguageSelection()", Severity.Error, ex);
            }
        }

        public void SetCurrentValue(string value)
        {
            // Updates only the cached label, without writing settings or raising a property
            // change.
            _selectedValue = value;
        }

        public override string SelectedItem
        {
            get
            {
                // Settings take precedence. If they hold a locale whose label is found, that label
                // replaces the cache. Otherwise the last cached label is returned. For example,
                // "zh-Hans" resolves to the Chinese label.
                string lang = SelectedLocale;
                string labelName = "";

                if (lang.Trim().Length > 0)
                {
                    labelName = this.LookupKeyFromValue(lang);
                    if (labelName.Trim().Length > 0)
                        _selectedValue = labelName;
                }
                return _selectedValue;
            }

            set
            {                
                _selectedValue = value;
                // Settings store the locale code, not the label, e.g. the English label is stored
                // as "en-US".
                _briveriaFeatureClient.ClientManager.Settings.SelectedLocale =this.LookupValueFromKey(value);
                SelectedLocale = _briveriaFeatureClient.ClientManager.Settings.SelectedLocale;
                // The change notification is raised under the name "SelectedValue".
                FirePropertyChanged("SelectedValue");
            }
        }

        public string SelectedLocale
        {
            get { return _briveriaFeatureClient.ClientManager.Settings.SelectedLocale; }
            set { _briveriaFeatureClient.ClientManager.Settings.SelectedLocale = value; }
        }

        public int SelectedIndex
        {
            get
            {
                // Derived from SelectedItem on every read, so it follows the locale in settings.
                return this.IndexOfItem(SelectedItem);
            }
            set
            {
                // Out-of-range values are ignored. With the two items added here, only 0 and 1
                // change the selection.
                if (value > -1 && value < ItemsCollection.Count)
                    SelectedItem = ItemsCollection[value];
            }
        }
    }
}
