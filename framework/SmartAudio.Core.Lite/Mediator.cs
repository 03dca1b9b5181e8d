/*
 * Keeps one list of Action<object> callbacks per message in a dictionary, and every method takes a
 * lock on that dictionary before touching it. Register creates a message's list on first use and
 * appends to it. Unregister and UnregisterAll remove from it. NotifyColleagues copies the list
 * under the lock and then runs the callbacks without holding it.
 */
using System;
using System.Collections.Generic;

namespace SmartAudio.Core
{
    /// <summary>
    /// Passes messages between colleagues that do not know each other: a colleague registers a
    /// callback for a message, and NotifyColleagues calls every callback registered for it.
    /// </summary>
    public class Mediator
    {
        public enum Messages
        {
            HeadphoneStatusChanged,
            UpdatedCardName,
            LocalizationChanged,
            SendSettingsToProfileTool,
            MicEffectsSupportedChecked,
            SetAsDeviceClientDefault,
            SetAsCommClientDefault,
            RefreshUI,
            MasterSliderPlaybackChanged,
            MasterSliderCaptureChanged,
            MasterSliderPlaybackMuteChanged,
            MasterSliderCaptureMuteChanged,
            GlobalMicMuteChanged,
            RefreshPlaybackDevice,
            RefreshCaptureDevice,
            MasterMuteChanged,
            RefreshPlaybackSlider,
            RefreshCaptureSlider,
            MM_RENDER_COLLEAGUES_MR_VOLUME_INIT,
            MM_RENDER_UPDATE_MR_MUTE,
            MM_CAPTURE_COLLEAGUES_MR_MUTE,
            MM_CAPTURE_COLLEAGUES_MR_VOLUME,
            MM_CAPTURE_UPDATE_MR_VOLUME,
            MM_CAPTURE_COLLEAGUES_MR_VOLUME_INIT,
            MM_CAPTURE_UPDATE_MR_MUTE
        }

        /// <summary>
        /// The dictionary doubles as the lock object, so Register, Unregister, UnregisterAll and
        /// NotifyColleagues never run their dictionary steps at the same time.
        /// </summary>
        private readonly Dictionary<Messages, List<Action<object>>> _colleagues = new Dictionary<Messages, List<Action<object>>>();

        public void Register(Messages message, Action<object> callback)
        {
            lock (_colleagues)
            {
                List<Action<object>> callbacks;
                if (!_colleagues.TryGetValue(message, out callbacks))
                {
                    callbacks = new List<Action<object>>();
                    _colleagues[message] = callbacks;
                }
                // Duplicates are kept: a callback registered twice is called twice per
                // notification.
                callbacks.Add(callback);
            }
        }

        public void Unregister(Messages message, Action<object> callback)
        {
            lock (_colleagues)
            {
                List<Action<object>> callbacks;
                if (_colleagues.TryGetValue(message, out callbacks))
                {
                    // List.Remove drops only the first delegate equal to the one passed, and an
                    // emptied list stays in the dictionary.
                    callbacks.Remove(callback);
                }
            }
        }

        public void UnregisterAll(Messages message)
        {
            lock (_colleagues)
            {
                // A notification already under way keeps its own copy and still calls the removed
                // callbacks.
                _colleagues.Remove(message);
            }
        }

        /// <summary>
        /// Calls the callbacks registered when the call starts; a callback may register or
        /// unregister without disturbing the others.
        /// </summary>
        public void NotifyColleagues(Messages message, object args = null)
        {
            Action<object>[] callbacks;
            lock (_colleagues)
            {
                List<Action<object>> registered;
                if (!_colleagues.TryGetValue(message, out registered))
                {
                    return;
                }
                // The copy lets callbacks run while other threads register or unregister, without
                // their changes affecting this pass.
                callbacks = registered.ToArray();
            }

            foreach (Action<object> callback in callbacks)
            {
                // An exception from one callback leaves this loop, so the callbacks after it are
                // not called for this message.
                callback(args);
            }
        }
    }
}
