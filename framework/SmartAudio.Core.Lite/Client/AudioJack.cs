using System;
using System.Collections.Generic;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core.Client
{
    /// <summary>
    /// One jack of the device: what it can serve, what it serves now, and retasking it.
    /// </summary>
    public class AudioJackInformationClient : IAudioJackInformation
    {
        public AudioJackInformationClient(CxHDAudioJack jack)
        {
            Jack = jack;
        }

        public CxHDAudioJack Jack { get; private set; }

        public bool IsJackRetaskable
        {
            get { return Jack.IsRetaskable; }
        }

        public IEnumerable<CxJackFunction> AvailableFunctions
        {
            get { return Jack.SupportedFunctions; }
        }

        public CxJackFunction CurrentFunction
        {
            get { return Jack.Function; }
        }

        public CxJackPluginStatus PluginStatus
        {
            get { return Jack.PluginStatus; }
        }

        public void Retask(CxJackFunction function)
        {
            Jack.Function = function;
        }
    }

    /// <summary>
    /// The jacks of the device; the device's plug and unplug reports are forwarded through
    /// OnJackStatusChanged.
    /// </summary>
    public class AudioJackEnumerator
    {
        private readonly List<AudioJackInformationClient> _jacks;

        public AudioJackEnumerator(CxHDAudioFactory audioFactory)
        {
            _jacks = audioFactory.Jacks.Select(jack => new AudioJackInformationClient(jack)).ToList();
            audioFactory.JackStatusChanged += OnDeviceJackStatusChanged;
        }

        public event Action<AudioJackInformationClient, CxJackPluginStatus> OnJackStatusChanged;

        public IEnumerable<IAudioJackInformation> AvailableAudioJacks
        {
            get { return _jacks; }
        }

        private void OnDeviceJackStatusChanged(CxHDAudioJack jack, CxJackPluginStatus pluginStatus)
        {
            AudioJackInformationClient client = _jacks.FirstOrDefault(j => j.Jack == jack);
            if (client != null && OnJackStatusChanged != null)
            {
                OnJackStatusChanged(client, pluginStatus);
            }
        }
    }

    /// <summary>
    /// Asks for the jack popup; the application's popup handler subscribes to OnShowPopup.
    /// </summary>
    public class AudioJackPopupClient
    {
        private readonly AudioJackEnumerator _jackEnumerator;

        public AudioJackPopupClient(AudioJackEnumerator jackEnumerator)
        {
            _jackEnumerator = jackEnumerator;
        }

        public event Action<AudioJackInformationClient, CxJackPluginStatus> OnShowPopup;

        /// <summary>
        /// Shows the popup for the first retaskable jack; false when there is none or no popup.
        /// </summary>
        public bool ShowPopupFromButton()
        {
            AudioJackInformationClient jack = _jackEnumerator.AvailableAudioJacks.OfType<AudioJackInformationClient>()
                .FirstOrDefault(j => j.IsJackRetaskable);
            if (jack == null || OnShowPopup == null)
            {
                return false;
            }
            OnShowPopup(jack, jack.PluginStatus);
            return true;
        }
    }
}
