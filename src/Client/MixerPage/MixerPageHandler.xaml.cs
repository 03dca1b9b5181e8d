/*
 * Hosts the mixer page tab. It connects a playback list and a capture list of endpoint settings to
 * the mixer page client, reacts when an endpoint is selected in either list, and shows that
 * endpoint's preview control in a shared area. Endpoint changes and the profile tool's settings
 * message both trigger Refresh, which refreshes both lists and then focuses the default playback
 * endpoint.
 */
using SmartAudio.Core;
using SmartAudio.Core.Audio.Controls;
using CxHDAudioAPILib;
using SmartAudio.Core.Audio.Endpoints;
using System;
using System.Windows.Controls;
using SmartAudio.Core.Audio;
using SmartAudio.General.Core.Resources.Themes.Templates.Controls;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.MixerPage
{
    public partial class MixerPageHandler : TabHandler
    {
        #region ctor
        public MixerPageHandler()
            : base("Mixer Page")
        {
            try
            {
                InitializeComponent();
                DisplayName = "Mixer Page";
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.MixerPageHandler.MixerPageHandler()", Severity.Error, ex);
            }

        }
        #endregion

        #region method
        public override bool Connect(object objectToConnect)
        {
            try
            {
                _mixerPage = objectToConnect as MixerPageClient;
                if (_mixerPage == null)
                {
                    // Only a wrong argument type returns false. Any later failure is logged, and
                    // Connect still returns true.
                    return false;
                }
                // Installing this callback makes the client's OnRestoreToDefaults report true,
                // even though RestoreDefaults here does nothing.
                _mixerPage.RestoreDefaults = RestoreDefaults;

                _playbackHandler.OnEndPointSelectionChangedEvent += new OnEndPointSelectionChanged(OnEndPointSelectionChangedEvent);
                _playbackHandler.Connect(_mixerPage);

                _captureHandler.OnEndPointSelectionChangedEvent += new OnEndPointSelectionChanged(OnEndPointSelectionChangedEvent);
                _captureHandler.Connect(_mixerPage);

                _mixerPage.MixerSettings.EndPointEnumeratorCore.OnRefreshEndpoints += new SmartAudio.Core.Interfaces.DeviceChangeHandler(EndPointEnumerator_OnRefreshEndpoints);

                // Every SendSettingsToProfileTool message refreshes the page, and its parameter is
                // ignored.
                ClientManager.Instance.Mediator.Register(Mediator.Messages.SendSettingsToProfileTool, (param) => Refresh());
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.MixerPageHandler.OnInitializeHandler()", Severity.Error, "Failed to initialize handler", ex);
            }
            return true;
        }

        public void RestoreDefaults()
        {
        }

        private void EndPointEnumerator_OnRefreshEndpoints(string pwstrDeviceId, NewEndPointChange newState)
        {
            try
            {
                Refresh();
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.MixerPage.MixerPageHandler.EndPointEnumerator_OnRefreshEndpoints()", Severity.Error, "Failed to refresh endpoints", ex);
            }
            
        }

        public override void Refresh()
        {
            _playbackHandler.Refresh();
            _captureHandler.Refresh();

            // Focusing comes after both refreshes, so it acts on the refreshed playback list.
            _playbackHandler.FocusOnDefaltEndpoint();
        }

        #endregion

        #region Event Handlers
        void OnEndPointSelectionChangedEvent(EndpointSettingsHandler sender)
        {
            try
            {
                if (sender != null)
                {
                    // Both lists receive the selected handler, including the list it came from.
                    _playbackHandler.ReleaseFocus(sender);
                    _captureHandler.ReleaseFocus(sender);
                }

                // The shared preview area shows the sender's own PreviewHandler. Any exception in
                // this handler is swallowed without logging.
                _previewHandler.Content = sender.PreviewHandler;
            }
            catch { }
            
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Set by Connect, and also read there to install the restore callback and subscribe to
        /// endpoint changes.
        /// </summary>
        private MixerPageClient _mixerPage;
        #endregion 
    }
}
