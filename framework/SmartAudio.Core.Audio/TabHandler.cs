namespace SmartAudio.Core.Audio.Controls
{
    /// <summary>
    /// A handler that fills one page (tab) of the main window.
    /// </summary>
    public class TabHandler : Handler
    {
        public TabHandler(string uniqueId) : base(uniqueId)
        {
        }
    }
}
