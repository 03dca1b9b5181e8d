namespace SmartAudio.Core
{
    /// <summary>
    /// Holder for data that lives as long as the application session; the application keeps one.
    /// </summary>
    public class GlobalSessionData
    {
    }
}
