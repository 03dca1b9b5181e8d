/*
 * Runs client classes against the in-memory CxHDAudioFactory and checks the results through xUnit
 * assertions. The tests cover how language labels map to locales and back, a save and reload of
 * the settings file, switching the UI culture, retasking the jack, the two ways a jack popup gets
 * asked for, and restoring defaults on the misc page. The language and locale tests change
 * ClientManager.Instance, which is shared by the whole test run, so they set or restore the state
 * they rely on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Client;
using SmartAudio.General.Client.JackHandling;
using SmartAudio.General.Client.MiscPage;
using SmartAudio.Localization.Properties;
using Xunit;

namespace SmartAudio.General.Tests
{
    public class MiscTests
    {
        [Fact]
        public void LanguageSelectionMapsLabelsToLocales()
        {
            // The shared settings are pointed at a fresh temp file, so locale values from earlier
            // runs cannot leak into this test.
            ClientManager.Instance.Settings = SmartAudioSettings.Load(Path.GetTempFileName());
            LanguageSelection languages = new GeneralFeatureEnumerator(new CxHDAudioFactory()).LanguageSelection;
            List<string> changed = new List<string>();
            languages.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            languages.SelectedItem = Resources.SA_CHINESEPRC;
            Assert.Equal("zh-Hans", ClientManager.Instance.Settings.SelectedLocale);
            // Selecting by label must raise exactly one PropertyChanged notification, and its name
            // must be SelectedValue.
            Assert.Equal(new[] { "SelectedValue" }, changed);

            ClientManager.Instance.Settings.SelectedLocale = "en-US";
            Assert.Equal(Resources.SA_ENGLISH, languages.SelectedItem);
            ClientManager.Instance.Settings.SelectedLocale = "fr-FR";
            // Reading SelectedItem follows the settings. A locale with no entry, such as fr-FR,
            // must read back as the English label.
            Assert.Equal(Resources.SA_ENGLISH, languages.SelectedItem);
            // Index 1 must be the Chinese (PRC) entry, which maps to zh-Hans.
            languages.SelectedIndex = 1;
            Assert.Equal("zh-Hans", ClientManager.Instance.Settings.SelectedLocale);
        }

        [Fact]
        public void SettingsSurviveASaveAndANewLoad()
        {
            // The random folder does not exist yet, so Load has to work in a folder that is
            // missing.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.xml");
            SmartAudioSettings settings = SmartAudioSettings.Load(path);
            settings.SelectedLocale = "zh-Hans";
            settings.OverrideCurrentLocale = true;
            settings.SspMode = 5;
            settings.SilentRecordDone = true;

            // No explicit save call comes before this load, so the test requires each setter above
            // to write the file.
            SmartAudioSettings loaded = SmartAudioSettings.Load(path);

            Assert.Equal("zh-Hans", loaded.SelectedLocale);
            Assert.True(loaded.OverrideCurrentLocale);
            Assert.Equal(5, loaded.SspMode);
            Assert.True(loaded.SilentRecordDone);
            File.WriteAllText(path, "not xml");
            // If the file is not valid XML, Load must return default settings, and the default
            // SelectedLocale is an empty string.
            Assert.Equal(string.Empty, SmartAudioSettings.Load(path).SelectedLocale);
        }

        [Fact]
        public void CurrentLocaleSwitchesTheCultureResourcesAreReadIn()
        {
            try
            {
                ClientManager.Instance.CurrentLocale = "zh-Hans";

                Assert.Equal("zh-Hans", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("zh-Hans", ClientManager.Instance.CurrentLocale);
                Assert.Equal("Volume Mixer", GeneralLocalizableStrings.NamedStrings.VolumeMixer);
            }
            finally
            {
                // Putting en-US back in finally keeps later tests on English, even when an
                // assertion above fails.
                ClientManager.Instance.CurrentLocale = "en-US";
            }
        }

        [Fact]
        public void RetaskableJackIsFoundAndRetasked()
        {
            CxHDAudioFactory device = new CxHDAudioFactory();
            AudioJackEnumerator jacks = new AudioJackEnumerator(device);

            // Exactly one jack may be retaskable. The stub has one combo jack, which supports five
            // functions.
            AudioJackInformationClient jack = Assert.IsType<AudioJackInformationClient>(Assert.Single(jacks.AvailableAudioJacks, j => j.IsJackRetaskable));
            jack.Retask(CxJackFunction.Microphone);

            Assert.Equal(CxJackFunction.Microphone, device.Jacks[0].Function);
            // RearSpeakers is not one of the combo jack's functions, so the stub's Function setter
            // throws, and Retask must let that exception through.
            Assert.Throws<System.ArgumentException>(() => jack.Retask(CxJackFunction.RearSpeakers));
        }

        [Fact]
        public void PopupIsAskedForFromTheButtonAndWhenARetaskableJackIsPlugged()
        {
            CxHDAudioFactory device = new CxHDAudioFactory();
            AudioJackEnumerator jacks = new AudioJackEnumerator(device);
            AudioJackPopupClient popupClient = new AudioJackPopupClient(jacks);
            List<CxJackPluginStatus> popups = new List<CxJackPluginStatus>();
            new JackEnumeratorHandler(jacks, (jack, status) => popups.Add(status));

            // The button must report false while OnShowPopup has no subscriber. The handler
            // created above listens to the enumerator, not to popupClient.
            Assert.False(popupClient.ShowPopupFromButton());
            popupClient.OnShowPopup += (jack, status) => popups.Add(status);
            Assert.True(popupClient.ShowPopupFromButton());
            device.Jacks[0].PluginStatus = CxJackPluginStatus.CxJackUnplugged;
            // Trace: the button adds Plugged, which is the jack's starting status. The handler
            // filters out the unplug. The plug adds a second Plugged, which gives the two entries
            // expected below.
            device.Jacks[0].PluginStatus = CxJackPluginStatus.CxJackPlugged;

            Assert.Equal(new[] { CxJackPluginStatus.CxJackPlugged, CxJackPluginStatus.CxJackPlugged }, popups);
        }

        [Fact]
        public void MiscClientRestoresThroughItsPage()
        {
            MiscPageClient misc = new MiscPageClient(new CxAudioFeatureFactory(new CxHDAudioFactory(), null, ClientManager.Instance));
            bool restored = false;

            // OnRestoreToDefaults must return false until a RestoreDefaults delegate is set. After
            // that it calls the delegate and returns true.
            Assert.False(misc.OnRestoreToDefaults(null));
            misc.RestoreDefaults = () => restored = true;
            Assert.True(misc.OnRestoreToDefaults(null));
            Assert.True(restored);
        }
    }
}
