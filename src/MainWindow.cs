/*
 * Main application window that hosts the handler pages in a tab control whose tabs are driven by a
 * side list box. Connect wires the title-bar buttons and a mediator message, sets which list
 * entries show, and refreshes a third-party app button. It does this by running an external
 * launcher helper that reports through its exit code. Pages can be picked from the command line.
 * CreateChildItem and ReactivateDefaultPage select the tab whose handler name matches ShowPage and
 * then clear it, so the request applies once.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using SmartAudio.Core.Controls;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core;
using static SmartAudio.Core.Mediator;
using System.Diagnostics;
using CxHDAudioAPILib;
using SmartAudio.General.Core.Resources.Themes.Templates.Controls;
using System.Windows.Controls;
using System.IO;

namespace SmartAudio.General
{
    public partial class MainWindow : MainWindowBase, IAddChild, IApplicationTitleBar, IHandlerContainer<SmartAudioTabItem>, IMainWindow
    {
        /// <summary>
        /// Win32 message and hit-test values. Posting a non-client left-button-down on the caption
        /// makes Windows start its own drag-move of the window.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;

        /// <summary>
        /// Tri-state cache: null means not yet determined.
        /// </summary>
        bool? _IsSupportForteMedia;

        private bool IsSupportForteMedia
        {
            get
            {
                // Only true or an exception is cached. When VoiceEffects is null or its flag is
                // false the field stays null, so the driver is queried again on the next read.
                if (!_IsSupportForteMedia.HasValue)
                {
                    try
                    {
                        if (ClientManager.Instance.AudioFactory.VoiceEffects != null &&
                                ClientManager.Instance.AudioFactory.VoiceEffects.ForteMediaSettings)
                        {
                            _IsSupportForteMedia = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        _IsSupportForteMedia = false;
                        SmartAudioLog.Log("SmartAudio.General.ApplicationController::Initialize()", Severity.Error, ex);
                    }
                }

                // Comparing with true turns the still-null state into false.
                return _IsSupportForteMedia == true;
            }
        }

        /// <summary>
        /// Constructor must intialize the Component, and set the MainContainerControl member of
        /// the Base (MainWindowBase)
        /// </summary>
        public MainWindow() : base(AvailableHandlers.MainHandler, new Rect(0, 0, 762, 573))
        {
            InitializeComponent();
            // Set after InitializeComponent, because _mainTab exists only once the markup has been
            // loaded.
            MainContainerControl = _mainTab;
        }

        /// <summary>
        /// Update the language of text control in the application frame
        /// </summary>
        private void UpdateLanguage()
        {
            _mainTab.InvalidateVisual();
        }

        public void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            // Mouse capture is released first so the system-driven move can take the mouse.
            GlobalDefinitions.ReleaseCapture();
            // Send a message to the current window saying to move the window when the left mouse button is held and dragged.
            GlobalDefinitions.SendMessage(new WindowInteropHelper(Application.Current.MainWindow).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }

		public override bool Connect(object objectToConnect)
        {
            // Base connection runs first. The button handlers, the mediator registration and the
            // list visibility are applied afterwards.
            bool result = base.Connect(objectToConnect);
            _minimize.Click += _minimize_Click;
            _close.Click += _close_Click;
            // When the card name is updated, the tab control is only redrawn, so bindings re-read
            // the localized strings.
            ClientManager.Instance.Mediator.Register(Messages.UpdatedCardName, param => UpdateLanguage());
            Check3rdPartyAppVisibility();

            // Tags hold AvailableHandlers IDs. Voice effects and VoIP are mutually exclusive:
            // support shows voice effects and collapses VoIP, no support does the reverse. In
            // standalone mode the mixer entry is hidden but keeps its layout space.
            foreach (ListBoxItem item in _listBoxTab.Items)
            {
                if (SmartAudio.General.AvailableHandlers.VoiceEffectPage == item.Tag.ToString())
                {
                    item.Visibility = IsSupportForteMedia ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (SmartAudio.General.AvailableHandlers.VoipPage == item.Tag.ToString())
                {
                    item.Visibility = IsSupportForteMedia ? Visibility.Collapsed : Visibility.Visible;
                }
                else if (SmartAudio.General.AvailableHandlers.MixerPage == item.Tag.ToString()
                       && ClientManager.Instance.Configuration.StandAlongMode)
                {
                    item.Visibility = Visibility.Hidden;
                }
            }

            return result;
        }



        /// <summary>
        /// The third-party button's visibility is refreshed before the close or minimize event is
        /// raised.
        /// </summary>
        void _close_Click(object sender, RoutedEventArgs e)
        {
            Check3rdPartyAppVisibility();
            Fire_OnCloseWindow(this);
        }

        void _minimize_Click(object sender, RoutedEventArgs e)
        {
            Check3rdPartyAppVisibility();
            Fire_OnMinimizeWindow(this);
        }

        /// <summary>
        /// Checks whether the 3rd-party App is installed or not, and the button will be shown when installed.
        /// 
        /// For example, DTS and some other software co. may add the link button in our applicaiton,
        /// then, we need to check the visibility of button before launching their application.
        /// </summary>
        public void Check3rdPartyAppVisibility()
        {
            // Runs the helper synchronously, so the calling thread waits until it exits.
            bool dtsExisted = CheckUwpAvailable("dtspostprocessing.hpxv1:", "DTSInc.51789B84BE3D7_t5j2fzbtdg37r");

            // Hidden rather than Collapsed, so the button keeps its place in the layout.
            this._dtsApp.Visibility = dtsExisted ? Visibility.Visible : Visibility.Hidden;
        }


        public override SmartAudioTabItem CreateChildItem(Handler handler)
        {
            SmartAudioHPTabItem tabItem = null;

            try
            {
                tabItem = new SmartAudioHPTabItem();
                tabItem.BorderThickness = new Thickness(0);
                tabItem.FocusVisualStyle = null;
                tabItem.AudioClient = handler.AudioClient;
                tabItem.Header = handler.DisplayName;
                tabItem.Content = handler;
                // Tabs start hidden because the list box, not the tab strip, drives navigation.
                tabItem.Visibility = Visibility.Hidden;

                // A command-line page request selects the first tab whose handler FriendlyName
                // matches and is then cleared, so later tabs are not selected as well.
                if (ClientManager.Instance.CmdLine.ShowPage.Equals(handler.FriendlyName))
                {
                    tabItem.IsSelected = true;
                    ClientManager.Instance.CmdLine.ShowPage = string.Empty;
                }
            }
            catch (Exception exception)
            {
                // On failure the item built so far is returned, possibly partly set up, or null if
                // its constructor threw.
                SmartAudioLog.Log("SmartAudio.General:CreateChildItem()", Severity.Error, exception);
            }

            return tabItem;
        }

        /// <summary>
        /// OnApplyStyles - is used to override the styles used for the background.
        /// </summary>
        public override bool OnApplyStyles()
        {
            return base.OnApplyStyles();
        }

        private void AboutButtonClicked(object sender, RoutedEventArgs e)
        {
        }

        private int GetBrandingImage()
        {

            return 1;
        }

        /// <summary>
        /// ReactivateDefaultPage - is used to check if we want to select the first tab during application re-activation.
        /// </summary>

        public override void ReactivateDefaultPage()
        {
            // A pending command-line page wins over the base default. Errors for one tab are
            // swallowed and the loop moves on to the next tab.
            if (!ClientManager.Instance.CmdLine.ShowPage.Equals(string.Empty))
            {
                foreach (SmartAudioHPTabItem tabItem in _mainTab.Items)
                {
                    try
                    {
                        Handler handler = tabItem.Content as Handler;
                        if (handler != null)
                        {
                            if (ClientManager.Instance.CmdLine.ShowPage.Equals(handler.FriendlyName))
                            {
                                tabItem.IsSelected = true;
                                ClientManager.Instance.CmdLine.ShowPage = string.Empty;
                                break;
                            }
                        }
                    }
                    catch { };
                }
            }
            else
            {
                base.ReactivateDefaultPage();
            }
        }

        /// <summary>
        /// ListBox to handle user selection of various pages (tabs are hidden)
        /// Bring appropriate page to the foreground when user selects existing from
        /// the ListBox.
        /// </summary>
        private void OnListBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Maps the selected list entry's Tag to the tab whose handler UniqueID matches. If the
            // selection was cleared, reading the Tag fails and the empty catch leaves the tab
            // unchanged.
            if (e != null && e.AddedItems != null)
            {
                try
                {
                    ListBoxItem newSelectedItem = ((ListBox)sender).SelectedItem as ListBoxItem;

                    // find the target SmartAudioHPTabItem and change the _mainTab selection
                    foreach (SmartAudioHPTabItem addedItem in this._mainTab.Items)
                    {
                        Handler handler = addedItem.Content as Handler;
                        if (handler != null && handler.UniqueID == newSelectedItem.Tag.ToString())
                        {
                            this._mainTab.SelectedItem = addedItem;
                            break;
                        }
                    }
                }
                catch { }
            }
        }

        private void On3rdPartyButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;

                // Launches only when the button carries a Tag and the helper exists. The Tag text
                // becomes the helper's whole argument string.
                if (button.Tag != null && FileExist(".\\UwpLauncher.exe") == true)
                {
                    using Process p = new Process();
                    // A relative path resolves against the current working directory, not the
                    // executable's folder.
                    p.StartInfo.FileName = ".\\UwpLauncher.exe";
                    p.StartInfo.Arguments = button.Tag.ToString();
                    // Disposing the Process object afterwards releases only its handle, and the
                    // launched helper keeps running.
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General:On3rdPartyButton_Clicked", Severity.Error, ex.Message);
            }
        }

        private bool CheckUwpAvailable(string uri, string pfn)
        {
            bool isExisted = false;

            try
            {
                if (FileExist(".\\UwpLauncher.exe") == true)
                {
                    using Process p = new Process();
                    p.StartInfo.FileName = ".\\UwpLauncher.exe";
                    // The helper is asked to check a URI and a package family name. Exit code 1
                    // means available; any other code, a missing helper or an exception yields
                    // false.
                    p.StartInfo.Arguments = string.Format("/check {0} {1}", uri, pfn);
                    p.Start();

                    p.WaitForExit();

                    int code = p.ExitCode;

                    isExisted = (code == 1);
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General:On3rdPartyButton_Clicked", Severity.Error, ex.Message);
            }

            return isExisted;
        }

        /// <summary>
        /// Check whether the specified file is existed or not.
        /// </summary>
        /// <param name="file">file to check</param>
        /// <returns>true or false</returns>
        private bool FileExist(string file)
        {
            // A missing file is logged as an error on every call, including each visibility check.
            bool blnExist = File.Exists(file);

            if (blnExist == false)
                SmartAudioLog.Log("SmartAudio.General:FileExist() File = " + file + " is not existed", Severity.Error, "File not found");

            return blnExist;
        }
    }
}
