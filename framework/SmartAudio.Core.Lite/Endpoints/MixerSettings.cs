using System.Collections.Generic;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core.Client;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core.Audio.Endpoints
{
    /// <summary>
    /// The mixer's view of the device: its endpoints.
    /// </summary>
    public class MixerSettings
    {
        public MixerSettings(CxHDAudioFactory audioFactory, IClientManager clientManager)
        {
            EndPointEnumeratorCore = new AudioEndPointEnumeratorCore(audioFactory, clientManager.Settings);
        }

        public AudioEndPointEnumeratorCore EndPointEnumeratorCore { get; private set; }
    }

    /// <summary>
    /// One client per endpoint of the device. When the device adds, removes or re-plugs an
    /// endpoint, the list is built again and OnRefreshEndpoints is raised.
    /// </summary>
    public class AudioEndPointEnumeratorCore
    {
        private readonly CxHDAudioFactory _audioFactory;
        private readonly SmartAudioSettings _settings;
        private readonly List<AudioEndPointClient> _endPoints = new List<AudioEndPointClient>();

        public AudioEndPointEnumeratorCore(CxHDAudioFactory audioFactory, SmartAudioSettings settings)
        {
            _audioFactory = audioFactory;
            _settings = settings;
            Update();
            audioFactory.EndPointChanged += OnEndPointChanged;
            AudioEndPointClientEnumerator.Current = this;
        }

        public event DeviceChangeHandler OnRefreshEndpoints;

        public IEnumerable<AudioEndPointClient> AvailableEndPoints
        {
            get { lock (_endPoints) { return _endPoints.ToArray(); } }
        }

        public IEnumerable<AudioEndPointClient> AvailableRenderEndPoints
        {
            get { return AvailableEndPoints.Where(e => e.IsRenderEndPoint).ToArray(); }
        }

        public IEnumerable<AudioEndPointClient> AvailableCaptureEndPoints
        {
            get { return AvailableEndPoints.Where(e => e.IsCaptureDevice).ToArray(); }
        }

        public int RenderEndpointsEnabled
        {
            get { return AvailableRenderEndPoints.Count(e => e.IsEndPointEnabled); }
        }

        public int CaptureEndpointsEnabled
        {
            get { return AvailableCaptureEndPoints.Count(e => e.IsEndPointEnabled); }
        }

        private void OnEndPointChanged(string deviceId, NewEndPointChange change)
        {
            Update();
            DeviceChangeHandler handler = OnRefreshEndpoints;
            if (handler != null)
            {
                handler(deviceId, change);
            }
        }

        /// <summary>
        /// Builds a new client for each endpoint; the old clients stop forwarding device events, so
        /// rows built on them no longer hear the device.
        /// </summary>
        private void Update()
        {
            lock (_endPoints)
            {
                foreach (AudioEndPointClient client in _endPoints)
                {
                    client.Release();
                }
                _endPoints.Clear();
                foreach (CxHDAudioEndPoint endPoint in _audioFactory.EndPoints)
                {
                    _endPoints.Add(new AudioEndPointClient(endPoint, _audioFactory, _settings));
                }
            }
        }
    }

    /// <summary>
    /// One channel's volume, in percent.
    /// </summary>
    public class AudioChannelVolume
    {
        private readonly CxHDAudioChannel _channel;

        public AudioChannelVolume(CxHDAudioChannel channel)
        {
            _channel = channel;
        }

        public double Volume
        {
            get { return _channel.Volume; }
            set { _channel.Volume = value; }
        }
    }
}
