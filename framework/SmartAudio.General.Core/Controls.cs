using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using SmartAudio.Core.Controls;

namespace SmartAudio.General.Core.Resources.Themes.Templates.Controls
{
    /// <summary>
    /// Endpoint volume slider. It keeps the share of its range it is set to, which a master slider
    /// of its kind (1 playback, 2 capture) uses to move it in proportion.
    /// </summary>
    public class HPSlider : Slider
    {
        /// <summary>
        /// Set while a master slider of that kind is pressed, so the endpoint sliders start from
        /// their own volume.
        /// </summary>
        public static bool _updatePlaybackPosition;
        public static bool _updateCapturePosition;

        public double _changeRatioPlayback = 1.0;
        public double _changeRatioCapture = 1.0;

        public int EndpointSlider { get; set; }

        public object SliderInfo
        {
            get { return this; }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            double ratio = Maximum > Minimum ? (newValue - Minimum) / (Maximum - Minimum) : 0;
            if (EndpointSlider == 1)
            {
                _changeRatioPlayback = ratio;
            }
            else if (EndpointSlider == 2)
            {
                _changeRatioCapture = ratio;
            }
        }

        /// <summary>
        /// Detaches the slider from the endpoint it shows.
        /// </summary>
        public void Disconnect()
        {
            BindingOperations.ClearBinding(this, RangeBase.ValueProperty);
        }
    }

    /// <summary>
    /// The main window's page tab.
    /// </summary>
    public class SmartAudioHPTabItem : SmartAudioTabItem
    {
    }

    /// <summary>
    /// A modal question with two lines of text and two answers: ShowDialog gives true for the first.
    /// </summary>
    public class MetroMessageBox : Window
    {
        public MetroMessageBox(string text1, string text2, string allowLabel, string denyLabel)
        {
            Button allow = new Button { Content = allowLabel, IsDefault = true, Margin = new Thickness(4), MinWidth = 80 };
            allow.Click += (sender, e) => DialogResult = true;
            Button deny = new Button { Content = denyLabel, IsCancel = true, Margin = new Thickness(4), MinWidth = 80 };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(allow);
            buttons.Children.Add(deny);

            StackPanel content = new StackPanel { Margin = new Thickness(16), MaxWidth = 420 };
            content.Children.Add(new TextBlock { Text = text1, TextWrapping = TextWrapping.Wrap });
            content.Children.Add(new TextBlock { Text = text2, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 8) });
            content.Children.Add(buttons);

            Content = content;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            if (Application.Current != null && Application.Current.MainWindow != this)
            {
                Owner = Application.Current.MainWindow;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }
    }
}
