/*
 * Shows a modal window that lets the user choose what a plugged jack should serve, and applies
 * that choice to the jack. The constructor subscribes ShowPopup to the popup client's OnShowPopup
 * event. ShowPopup builds the window on the UI thread and adds a radio button for each function
 * that jackInfo reports. Clicking one of these buttons retasks the jack through jackInfo and
 * closes the window. FunctionName turns each function into its localized label.
 */
using System.Windows;
using System.Windows.Controls;
using CxHDAudioAPILib;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.JackHandling
{
    /// <summary>
    /// Shows the jack popup: which device was plugged in, with one choice per function the jack
    /// can take; the choice retasks the jack. The window is created only when it is shown.
    /// </summary>
    public class HPJackPopupHandler
    {
        #region ctor
        public HPJackPopupHandler(AudioJackPopupClient popupClient)
        {
            // The event holds a reference to this handler, so the handler stays alive as long as
            // popupClient does.
            popupClient.OnShowPopup += ShowPopup;
        }
        #endregion

        #region Public Methods
        public void ShowPopup(AudioJackInformationClient jackInfo, CxJackPluginStatus pluginStatus)
        {
            // WPF windows must be created on the dispatcher thread. Invoke is synchronous, and the
            // dialog blocks inside it, so the caller waits until the user closes the popup.
            Application.Current.Dispatcher.Invoke(() =>
            {
                GeneralLocalizableStrings strings = GeneralLocalizableStrings.NamedStrings;
                Window popup = new Window
                {
                    Title = strings.JackRetasking,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow
                };

                StackPanel content = new StackPanel { Margin = new Thickness(16) };
                content.Children.Add(new TextBlock { Text = strings.JackPoupupMessage, Margin = new Thickness(0, 0, 0, 8) });
                // If the jack reports no functions, the window shows only the message, and the
                // user must close it.
                foreach (CxJackFunction function in jackInfo.AvailableFunctions)
                {
                    RadioButton choice = new RadioButton
                    {
                        Content = FunctionName(function),
                        IsChecked = function == jackInfo.CurrentFunction,
                        Margin = new Thickness(0, 2, 0, 2)
                    };
                    // The handler listens for Click rather than Checked, so clicking the button
                    // that is already checked still retasks the jack and closes the window. Each
                    // pass of the foreach loop gets its own function variable, so each button
                    // retasks to its own choice.
                    choice.Click += (sender, e) =>
                    {
                        jackInfo.Retask(function);
                        popup.Close();
                    };
                    content.Children.Add(choice);
                }

                popup.Content = content;
                // ShowDialog blocks here until the button handler calls Close, or until the user
                // closes the window.
                popup.ShowDialog();
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// CenterSubwoofer gets the center-speakers label. Empty, and any value not listed here,
        /// gets the JackRetaskEmpty label.
        /// </summary>
        private static string FunctionName(CxJackFunction function)
        {
            GeneralLocalizableStrings strings = GeneralLocalizableStrings.NamedStrings;
            switch (function)
            {
                case CxJackFunction.Headphone: return strings.JackRetaskHeadphone;
                case CxJackFunction.Headset: return strings.JackRetaskHeadset;
                case CxJackFunction.Microphone: return strings.JackRetaskMicrophone;
                case CxJackFunction.FrontSpeakers: return strings.JackRetaskFrontSpeakers;
                case CxJackFunction.CenterSubwoofer: return strings.JackRetaskCenterSpeakers;
                case CxJackFunction.RearSpeakers: return strings.JackRetaskRearSpeakers;
                case CxJackFunction.LineIn: return strings.JackRetaskLineIN;
                case CxJackFunction.LineOut: return strings.JackRetaskLineOut;
                default: return strings.JackRetaskEmpty;
            }
        }
        #endregion
    }
}
