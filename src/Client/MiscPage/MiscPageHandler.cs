using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using CxHDAudioAPILib;
using Microsoft.Win32;

using SmartAudio.Core;
using SmartAudio.Core.Audio.Controls;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;
using SmartAudio.Localization;
using System.IO;
using System.Reflection;
using SmartAudio.Core.WinSDKHelpers;
using System.Windows.Threading;

namespace SmartAudio.General.Client.MiscPage
{
	/// <summary>
	/// Interaction logic for MiscPageHandler.xaml
	/// </summary>
	public partial class MiscPageHandler : TabHandler, IComponentConnector
	{
        /// <summary>
        /// Set by Connect; the retasking, tuning and stream-mode handlers read it, so they need
        /// Connect to have succeeded first.
        /// </summary>
        private MiscPageClient _MiscPage;

        /// <summary>
        /// True after the user unchecks multi-stream, so Current_SessionEnding repeats
        /// EnableTuningLoading at logoff or shutdown.
        /// </summary>
        private bool ResetTuningLoading { get; set; }

        /// <summary>
        /// Display name to locale map; _languages and _locales are filled from it in the same loop,
        /// so a given index names the same language in both lists.
        /// </summary>
        private Dictionary<String, String> _languageList = new Dictionary<string, string>();
        private List<String> _languages = new List<string>();
        private List<String> _locales = new List<string>();
        /// <summary>
        /// Index shared by _languages and _locales for the current choice; with the names as
        /// listed, "English" is 8 and "German" is 12.
        /// </summary>
        private int _selection;

        bool IsJackRetaskingSupported { get; set; }

        /// <summary>
        /// A failure in InitializeComponent is only logged, so the control can exist without its UI
        /// parts, and later handlers may then fail.
        /// </summary>
        public MiscPageHandler() : 
				base("Misc Page")
		{
            try
            {
                InitializeComponent();
                DisplayName = "Misc Page";
                Application.Current.SessionEnding += Current_SessionEnding;
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.MiscPageHandler()", Severity.Error, ex);
            }
		}

        void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            if (ResetTuningLoading)
            {
                EnableTuningLoading();
            }
        }

        /// <summary>
        /// Returns false only when the object is not a MiscPageClient; any later failure is logged
        /// and true is still returned.
        /// </summary>
        public override bool Connect(object objectToConnect)
        {
            try
            {
                _MiscPage = objectToConnect as MiscPageClient;
                if (_MiscPage == null)
                {
                    return false;
                }
                _MiscPage.RestoreDefaults = RestoreDefaults;

                // Dictionary.Add throws on a repeated key, so this must run once per instance; a
                // second Connect would stop here in the outer catch.
                BuildLanguageLists();

                foreach (string lang in _languages)
                {
                    comboLangs.Items.Add(lang);
                }

                // A saved locale wins over the current one only when the settings say so; for
                // example an unknown locale falls back to index 8, "en-US".
                String localeToUse = ClientManager.Instance.CurrentLocale;
                if (ClientManager.Instance.Settings.OverrideCurrentLocale)
                {
                    localeToUse = ClientManager.Instance.Settings.SelectedLocale;
                }

                int resultIndex = _locales.IndexOf(localeToUse);

                if (resultIndex > -1)
                {
                    _selection = resultIndex;
                }
                else
                {
                    _selection = _languages.IndexOf("English");
                }

                // Applies the locale shown in the list without storing it: only the user's choice
                // in the list, through the SelectedItem setter, saves it and sets
                // OverrideCurrentLocale. If neither the locale nor "English" is in the list,
                // _selection is -1 and this throws, which the outer catch only logs.
                ClientManager.Instance.CurrentLocale = _locales[_selection];

                comboLangs.DataContext = this;
                _driverVersion.Text = ClientManager.Instance.AudioFactory.DeviceIOConfig.DriverVersion;
                // An empty driver version hides its label rather than showing a blank value.
                _lableDriverVersion.Visibility = _driverVersion.Text.Equals(string.Empty) ? Visibility.Collapsed : Visibility.Visible;

                // Each fallback is tried only when the previous source gave an empty string; the
                // assembly version is the last resort.
                _softwareVersion.Text = GetSA3UwpVersionEx();
                if (string.Empty == _softwareVersion.Text)
                {
                    SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.Connect()", Severity.Warning, "Get SmartAudio3 UWP version failed!!!!");
                    _softwareVersion.Text = GetSA3UwpVersion();
                }
                if (string.Empty == _softwareVersion.Text)
                {
                    SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.Connect()", Severity.Warning, "Get SmartAudio3 UWP version failed!!!!");
                    _softwareVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                _lableSoftwareVersion.Visibility = _softwareVersion.Text.Equals(string.Empty) ? Visibility.Collapsed : Visibility.Visible;

                _hyperLink.Inlines.Clear();

                _hyperLink.Inlines.Add(new Run("© 2018 Welberex Incorporated. All rights reserved."));

                // Reset before the check so a failed enumeration below leaves the button hidden.
                IsJackRetaskingSupported = false;

                try
                {
                    // Only show the Retask button if we support retasking
                    if(_MiscPage.ClientManager.Configuration.ShowJackRetaskingButton)
                    {
                        // One retaskable jack is enough; the loop stops at the first.
                        foreach (IAudioJackInformation jackInfo in _MiscPage.ClientManager.AudioJackEnumerator.AvailableAudioJacks)
                        {
                            if (jackInfo.IsJackRetaskable)
                            {
                                IsJackRetaskingSupported = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.Connect()", Severity.Error, "Retask button", ex);
                }

                _stackRetasking.DataContext = IsJackRetaskingSupported;

                // The checkbox is synced to the hardware mode only while the multi-stream panel is
                // enabled.
                _stackMultiStream.DataContext = SmartAudioConfiguration.Instance.EnabledMultiStreamMode;

                if (_stackMultiStream.IsEnabled)
                {
                    // Checked means concurrent mode; any other mode shows as unchecked.
                    _cbMultiStream.IsChecked = (CxHDAudioAudioDirectorMode.CxDirectorModeConcurrent == ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode);
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.Connect()", Severity.Error, "Failed to initialize Misc Page handler", ex);
            }
			return true;
		}
        /// <summary>
        /// Assigned as the page's RestoreDefaults callback; there is nothing on this page to reset.
        /// </summary>
        public void RestoreDefaults()
        {
        }
        void BuildLanguageLists()
        {
            _languageList.Add("Arabic", "ar-AE");
            _languageList.Add("Bulgarian", "bg-BG");
            _languageList.Add("Chinese-Simplified", "zh-Hans");
            _languageList.Add("Chinese-Traditional", "zh-Hant");
            _languageList.Add("Croatian", "hr-HR");
            _languageList.Add("Czech", "cs-CZ");
            _languageList.Add("Danish", "da-DK");
            _languageList.Add("Dutch", "nl-NL");
            _languageList.Add("English", "en-US");
            _languageList.Add("Estonian", "et-EE");
            _languageList.Add("Finnish", "fi-FI");
            _languageList.Add("French", "fr-FR");
            _languageList.Add("German", "de-DE");
            _languageList.Add("Greek", "el-GR");
            _languageList.Add("Hebrew", "he-IL");
            _languageList.Add("Hungarian", "hu-HU");
            _languageList.Add("Italian", "it-IT");
            _languageList.Add("Japanese", "ja-JP");
            _languageList.Add("Korean", "ko-KR");
            _languageList.Add("Lithuanian", "lt-LT");
            _languageList.Add("Latvian", "lv-LV");
            _languageList.Add("Norwegian-Bokmal", "nb-NO");
            _languageList.Add("Polish", "pl-PL");
            _languageList.Add("Portuguese-Brazilian", "pt-BR");
            _languageList.Add("Portuguese-European", "pt-PT");
            _languageList.Add("Romanian", "ro-RO");
            _languageList.Add("Russian", "ru-RU");
            _languageList.Add("Serbian", "sr-Latn-RS");
            _languageList.Add("Slovak", "sk-SK");
            _languageList.Add("Slovenian", "sl-SI");
            _languageList.Add("Spanish", "es-ES");
            _languageList.Add("Swedish", "sv-SE");
            _languageList.Add("Thai", "th-TH");
            _languageList.Add("Turkish", "tr-TR");
            _languageList.Add("Ukrainian", "uk-UA");

            // Filling both lists in one pass keeps names and locales aligned whatever order the
            // dictionary enumerates in.
            foreach (KeyValuePair<String, String> pair in _languageList)
            {
                _languages.Add(pair.Key);
                _locales.Add(pair.Value);
            }
        }
        /// <summary>
        /// Bound to the language combo box, which Connect points at this object through
        /// DataContext.
        /// </summary>
        public string SelectedItem
        {
            get { return _languages[_selection]; }
            set
            {
                // The value must be one of the names in _languages; otherwise IndexOf gives -1 and
                // the next line throws.
                _selection = _languages.IndexOf(value);

                String locale = _locales[_selection];
                ClientManager.Instance.CurrentLocale = locale;
                ClientManager.Instance.Settings.SelectedLocale = locale;
                // Marks the choice as explicit so Connect prefers SelectedLocale over the system
                // locale on later starts.
                ClientManager.Instance.Settings.OverrideCurrentLocale = true;


                // Other components receive LocalizationChanged with the new locale string so they
                // can update their text.
                ClientManager.Instance.Mediator.NotifyColleagues(Mediator.Messages.LocalizationChanged, locale);
            }
        }
        /// <summary>
        /// Returns an empty string unless the entry assembly runs from a WindowsApps folder.
        /// </summary>
        private String GetSA3UwpVersionEx()
        {
            string rev = string.Empty;
            string strCurPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);

            if (strCurPath.Contains("WindowsApps"))
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.GetSA3UwpVersionEx()", Severity.Debug, "UWP path = " + strCurPath);

                string[] strVersionArray = strCurPath.Split('_');
                
                bool actionNow = false;


                foreach (string items in strVersionArray)
                {
                    SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.GetSA3UwpVersionEx()", Severity.Debug, "Array item = " + items);
                    
                    if (actionNow)
                    {
                        rev = items;
                        break;
                    }
                    if (items.Contains("22094WelberexIncorporate.SmartAudio3"))
                    {
                        actionNow = true;
                    }
                }
            }
            return rev;
        }

        /// <summary>
        /// Any failure, including PowerShell errors, is logged and gives an empty string, which
        /// lets Connect fall back to the assembly version.
        /// </summary>
        private String GetSA3UwpVersion()
        {
            string rev = string.Empty;

            try
            {
                String result = RunScript("Get-appxpackage 22094WelberexIncorporate.SmartAudio3");
                string[] strArray = result.Split(new Char[] { ':', '\n' });
                bool actionNow = false;


                foreach (string items in strArray)
                {
                    if (actionNow)
                    {
                        SmartAudioLog.Log("GetSA3UwpVersion()", Severity.Debug, "Found version item :" + items);
                        rev = items.Replace(" ", string.Empty);

                        break;
                    }
                    // The first item containing "Version" decides which value is used.
                    if (items.Contains("Version"))
                    {
                        actionNow = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MiscPage.MiscPageHandler.GetSA3UwpVersion()", Severity.Error, "Failed to GetSA3UwpVersion", ex);
            }

            return rev;
        }

        private string RunScript(string scriptText)
        {
            // Each call opens a new runspace. It is disposed when the method leaves, also when
            // Invoke throws, and the caller only logs the exception.
            using Runspace runspace = RunspaceFactory.CreateRunspace();
            runspace.Open();

            Pipeline pipeline = runspace.CreatePipeline();
            pipeline.Commands.AddScript(scriptText);
            // Piping through Out-String gives formatted text rather than objects, which
            // GetSA3UwpVersion then parses as lines.
            pipeline.Commands.Add("Out-String");
            Collection<PSObject> results = pipeline.Invoke();
            runspace.Close();


            StringBuilder stringBuilder = new StringBuilder();
            foreach (PSObject obj in results)
            {
                stringBuilder.AppendLine(obj.ToString());
            }

            return stringBuilder.ToString();
        }

        private void _hyperLink_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute lets the shell open the link with its default handler; the sender is
            // assumed to be the Hyperlink.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(((Hyperlink)sender).NavigateUri.AbsoluteUri) { UseShellExecute = true });
        }

		private void JackRetasking_Click(object sender, RoutedEventArgs e)
		{
			// The popup client is reached through the concrete ApplicationController type; if it
			// has not been created, the click does nothing.
			AudioJackPopupClient jackPopup = ((ApplicationController)_MiscPage.ClientManager.ApplicationController)._audioJackPopupClient;
			if (jackPopup != null)
			{
				jackPopup.ShowPopupFromButton();
			}
		}

        private void StreamingMode_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is cleared at the end of this method, and the mode change may block
            // until then.
            Mouse.OverrideCursor = Cursors.Wait;

            // The capture mute state is read from the registry before the mode change, so the
            // global flag reflects it; zero means not muted, anything else means muted.
            if (ClientManager.Instance.Configuration.EnabledIntMicMuteAll)
            {
                int value = 0;
                RegistryUtils.ReadInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey,
                    GlobalDefinitions.GlobalMuteStatusCaptureRegValue, ref value);
                GlobalDefinitions.StreamModeGlobalMuteStatusCapture = Convert.ToBoolean(value);
            }
            // The checkbox's new state is the requested mode: checked asks for concurrent,
            // unchecked for legacy.
            MSToggleButtonState(_cbMultiStream.IsChecked == true ? CxHDAudioAudioDirectorMode.CxDirectorModeConcurrent : CxHDAudioAudioDirectorMode.CxDirectorModeLegacy);
            EnableTuningLoading();
            // IsChecked is a nullable bool, so only an explicit false arms the session-end reset.
            ResetTuningLoading = (false == _cbMultiStream.IsChecked);

            Mouse.OverrideCursor = null;

        }
        /// <summary>
        /// Works only when reset tuning is configured and the director is in legacy mode; then it
        /// enables tuning loading on digital and input capture endpoints and on speaker render
        /// endpoints.
        /// </summary>
        private void EnableTuningLoading()
        {
            try
            {
                if (SmartAudioConfiguration.Instance.EnableResetTuning)
                {
                    if (ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode == CxHDAudioAudioDirectorMode.CxDirectorModeLegacy)
                    {
                        foreach (AudioEndPointClient endPointClient in _MiscPage.MixerSettings.EndPointEnumeratorCore.AvailableEndPoints)
                        {
                            if (endPointClient.IsCaptureDevice)
                            {
                                if (CxCaptureDeviceType.CxCaptureDeviceType_Digital == endPointClient.CaptureDeviceType || endPointClient.CaptureDeviceType == CxCaptureDeviceType.CxCaptureDeviceType_Input)
                                {
                                    ClientManager.Instance.AudioFactory.DeviceIOConfig.SetEnableTuningLoading(endPointClient.EndPoint.DeviceID, true);
                                }
                            }
                            else
                            {
                                if (endPointClient.IsRenderDevice && endPointClient.RenderDeviceType == CxRenderDeviceType.CxRenderDeviceType_Speaker)
                                {
                                    ClientManager.Instance.AudioFactory.DeviceIOConfig.SetEnableTuningLoading(endPointClient.EndPoint.DeviceID, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the endpoints after the one that failed are
                // skipped.
                SmartAudioLog.Log("EnableTuningLoading()", Severity.Error, "Set Enable Tuning Loading failed: " + ex.Message);
            }
        }



        /// <summary>
        /// The panel is disabled while the mode is set so further clicks cannot reach it in the
        /// meantime.
        /// </summary>
        private void MSToggleButtonState(CxHDAudioAudioDirectorMode mode)
        {
            _stackMultiStream.IsEnabled = false;

            SetStreamingMode(mode);

            _stackMultiStream.IsEnabled = true;
        }
        /// <summary>
        /// Returns true only if the mode differed and the setter did not throw; if the mode already
        /// matches, nothing happens and false is returned.
        /// </summary>
        private bool SetStreamingMode(CxHDAudioAudioDirectorMode mode)
        {
            bool retVal = false;

            if (null == ClientManager.Instance.AudioFactory)
            {
                SmartAudioLog.Log("SetStreamingMode()", Severity.Error, "AudioFactory == null");
                return false;
            }

            try
            {
                if (ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode != mode)
                {
                    try
                    {
                        ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode = mode;
                        retVal = true;
                    }
                    catch (Exception ex)
                    {
                        SmartAudioLog.Log("SetStreamingMode()", Severity.Error, "Set AudioDirectorMode failed: " + ex.Message);
                    }

                    // The mode is read back because the setter can return without the change
                    // taking effect.
                    if (ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode != mode)
                    {
                        // Deferred to idle priority so the checkbox is corrected to the real mode
                        // after the current click has finished updating it.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
                        {
                            _cbMultiStream.IsChecked = (CxHDAudioAudioDirectorMode.CxDirectorModeConcurrent == ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode);
                            SmartAudioLog.Log("SetStreamingMode()", Severity.Warning,
                                "Streaming Mode Not Set: " + ClientManager.Instance.AudioFactory.AudioDirector.AudioDirectorMode.ToString() + " Failed to set: " + mode);
                        }));
                    }

                    // The reboot notice is shown whenever a change was attempted, even when it did
                    // not take effect.
                    MessageBox.Show(SmartAudio.Localization.Properties.Resources.RebootForAffectString);

                }
    
            }
            catch (Exception ex)
            {
                retVal = false;
                SmartAudioLog.Log("SetStreamingMode()", Severity.Error, ex.Message);
            }

            return retVal;
        }
    }
}
