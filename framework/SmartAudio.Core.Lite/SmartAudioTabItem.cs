using System.Windows.Controls;

namespace SmartAudio.Core.Controls
{
    /// <summary>
    /// A page tab of the main window; AudioClient is the client of the handler it shows.
    /// </summary>
    public class SmartAudioTabItem : TabItem
    {
        public object AudioClient { get; set; }
    }
}

namespace SmartAudio.Core.Enums
{
    public enum SmartAudioWindowStyle
    {
        ApplicationAsTilePinnedBottom
    }
}
