using CxHDAudioAPILib;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.JackHandling
{
    /// <summary>
    /// Follows the device's jack reports: when a retaskable jack is plugged in, the jack popup is
    /// shown through the JackStatusHandler it was given.
    /// </summary>
    public class JackEnumeratorHandler
    {
        #region Members
        private readonly JackStatusHandler _showPopup;
        #endregion

        #region ctor
        public JackEnumeratorHandler(AudioJackEnumerator jackEnumerator, JackStatusHandler showPopup)
        {
            _showPopup = showPopup;
            jackEnumerator.OnJackStatusChanged += OnJackStatusChanged;
        }
        #endregion

        #region Event Handlers
        private void OnJackStatusChanged(AudioJackInformationClient jackInfo, CxJackPluginStatus pluginStatus)
        {
            if (pluginStatus == CxJackPluginStatus.CxJackPlugged && jackInfo.IsJackRetaskable)
            {
                _showPopup(jackInfo, pluginStatus);
            }
        }
        #endregion
    }
}
