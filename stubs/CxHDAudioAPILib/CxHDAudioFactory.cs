// Stand-in for the audio driver's COM API (CxHDAudioAPILib): a plain in-memory model of one HD
// audio codec, so that the program runs without the device. It holds the codec's state (endpoints,
// jack, director mode, voice effects, AudioSmart SSP status, headphone limiter, tuning loading) and
// raises the change events the driver raises. The methods at the end of the class stand for what
// happens on the device itself (plugging a jack, adding an endpoint, the driver disabling effects).
using System;
using System.Collections.Generic;
using System.Linq;

namespace CxHDAudioAPILib
{
    public interface ICxHDAudioConfig
    {
        string DriverVersion { get; }
        bool HeadphonePresent { get; }
        bool HeadPhoneLimiter { get; set; }
        void SetEnableTuningLoading(string deviceId, bool enable);
        bool get_IsHeadPhoneLimiterSupported(CxRenderDeviceType renderDeviceType);
        CxAudioSmartSSPStatus GetAudioSmartSSP(string deviceId);
        void SetAudioSmartSSPEx2(string deviceId, bool notify, CxAudioSmartSSPStatus status);
        bool get_IsDisableMicAllEffects(string deviceId);
    }

    public interface ICxHDAudioDirector
    {
        CxHDAudioAudioDirectorMode AudioDirectorMode { get; set; }
    }

    /// <summary>Environment variable that gives the stand-in its ForteMedia capability ("1" or "true").</summary>
    public class CxHDAudioFactory : ICxHDAudioConfig, ICxHDAudioDirector
    {
        public const string ForteMediaVariable = "CXHDAUDIO_FORTEMEDIA";

        private const uint SspIndexEnable = 16;
        private readonly List<CxHDAudioEndPoint> _endPoints = new List<CxHDAudioEndPoint>();
        private readonly Dictionary<string, CxAudioSmartSSPStatus> _sspModes = new Dictionary<string, CxAudioSmartSSPStatus>();
        private readonly HashSet<string> _sspEnabled = new HashSet<string>();
        private readonly HashSet<string> _tuningLoading = new HashSet<string>();
        private readonly HashSet<string> _micEffectsDisabled = new HashSet<string>();
        private uint _sspModeIndex = 2;
        private bool _sspIndexEnabled = true;

        public CxHDAudioFactory()
        {
            string forteMedia = Environment.GetEnvironmentVariable(ForteMediaVariable) ?? string.Empty;
            VoiceEffects = new CxHDAudioVoiceEffectsClass(forteMedia == "1" || forteMedia.Equals("true", StringComparison.OrdinalIgnoreCase));
            DriverVersion = "8.65.0.0";

            CxHDAudioRenderDevice speakers = new CxHDAudioRenderDevice(this, "{0.0.0.00000000}.{speakers}", "Speakers (HD Audio)", CxRenderDeviceType.CxRenderDeviceType_Speaker) { IsCallario = true };
            CxHDAudioRenderDevice headphones = new CxHDAudioRenderDevice(this, "{0.0.0.00000000}.{headphones}", "Headphones (HD Audio)", CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE) { IsCallario = true };
            CxHDAudioCaptureDevice microphone = new CxHDAudioCaptureDevice(this, "{0.0.1.00000000}.{microphone}", "Microphone (HD Audio)", CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_MICROPHONE) { IsCallario = true };
            CxHDAudioCaptureDevice lineIn = new CxHDAudioCaptureDevice(this, "{0.0.1.00000000}.{linein}", "Line In (HD Audio)", CxCaptureDeviceType.CxCaptureDeviceType_Input) { IsPluggedIn = false };
            _endPoints.AddRange(new CxHDAudioEndPoint[] { speakers, headphones, microphone, lineIn });
            speakers.DefaultEndPoint = true;
            speakers.DefaultCommEndPoint = true;
            microphone.DefaultEndPoint = true;
            microphone.DefaultCommEndPoint = true;
            _sspModes[microphone.DeviceID] = CxAudioSmartSSPStatus.SSP_VALUE_VOICE;
            _sspEnabled.Add(microphone.DeviceID);

            Jacks = new List<CxHDAudioJack>
            {
                new CxHDAudioJack(this, "Combo Jack", headphones,
                    CxJackFunction.Headphone, CxJackFunction.Headset, CxJackFunction.Microphone, CxJackFunction.LineIn, CxJackFunction.LineOut)
            };
        }

        public event Action<string, NewEndPointChange> EndPointChanged;
        public event Action<CxJackPluginStatus> HeadphoneStatusChanged;
        public event Action<CxHDAudioJack, CxJackPluginStatus> JackStatusChanged;
        public event Action<string> MicEffectsChanged;

        public ICxHDAudioConfig DeviceIOConfig { get { return this; } }
        public ICxHDAudioDirector AudioDirector { get { return this; } }
        public CxHDAudioVoiceEffects VoiceEffects { get; }
        public bool IsDemoMode { get; }
        public string DriverVersion { get; }
        public IList<CxHDAudioEndPoint> EndPoints { get { return _endPoints.AsReadOnly(); } }
        public IList<CxHDAudioJack> Jacks { get; }
        public CxHDAudioAudioDirectorMode AudioDirectorMode { get; set; }
        public bool HeadPhoneLimiter { get; set; }

        public bool HeadphonePresent
        {
            get
            {
                return _endPoints.OfType<CxHDAudioRenderDevice>()
                    .Any(e => e.RenderDeviceType == CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE && e.IsEnabled && e.IsPluggedIn);
            }
        }

        public bool get_IsHeadPhoneLimiterSupported(CxRenderDeviceType renderDeviceType)
        {
            return renderDeviceType == CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE;
        }

        public void SetEnableTuningLoading(string deviceId, bool enable)
        {
            if (enable) _tuningLoading.Add(deviceId); else _tuningLoading.Remove(deviceId);
        }

        /// <summary>Devices without AudioSmart SSP always read disabled.</summary>
        public CxAudioSmartSSPStatus GetAudioSmartSSP(string deviceId)
        {
            return _sspEnabled.Contains(deviceId) ? _sspModes[deviceId] : CxAudioSmartSSPStatus.SSP_VALUE_DISABLED;
        }

        /// <summary>ENABLED turns SSP back on in the device's last mode; a mode enables it in that mode.</summary>
        public void SetAudioSmartSSPEx2(string deviceId, bool notify, CxAudioSmartSSPStatus status)
        {
            if (!_sspModes.ContainsKey(deviceId))
            {
                throw new ArgumentException("The device has no AudioSmart SSP", nameof(deviceId));
            }
            if (status == CxAudioSmartSSPStatus.SSP_VALUE_DISABLED)
            {
                _sspEnabled.Remove(deviceId);
                return;
            }
            if (status != CxAudioSmartSSPStatus.SSP_VALUE_ENABLED)
            {
                _sspModes[deviceId] = status;
            }
            _sspEnabled.Add(deviceId);
        }

        /// <summary>The mode index is one bit (1, 2, 4, 8); 0 disables and 16 enables the last mode.</summary>
        public uint SspModeIndex
        {
            get { return _sspIndexEnabled ? _sspModeIndex : 0; }
            set
            {
                _sspIndexEnabled = value != 0;
                if (value != 0 && value != SspIndexEnable)
                {
                    _sspModeIndex = value;
                }
            }
        }

        public void get_SspModeIndex(out uint sspModeIndex)
        {
            sspModeIndex = SspModeIndex;
        }

        public bool get_IsDisableMicAllEffects(string deviceId)
        {
            return _micEffectsDisabled.Contains(deviceId);
        }

        internal IEnumerable<CxHDAudioEndPoint> EndPointsOfFlow(CxHDAudioEndPoint endPoint)
        {
            return _endPoints.Where(e => (e is CxHDAudioRenderDevice) == (endPoint is CxHDAudioRenderDevice));
        }

        #region What happens on the device
        public void AddEndPoint(CxHDAudioEndPoint endPoint)
        {
            _endPoints.Add(endPoint);
            EndPointChanged?.Invoke(endPoint.DeviceID, NewEndPointChange.EndPointAdded);
        }

        public void RemoveEndPoint(CxHDAudioEndPoint endPoint)
        {
            _endPoints.Remove(endPoint);
            EndPointChanged?.Invoke(endPoint.DeviceID, NewEndPointChange.EndPointRemoved);
        }

        /// <summary>The driver switches all microphone effects of a device off or back on.</summary>
        public void DisableMicAllEffects(string deviceId, bool disable)
        {
            if (disable) _micEffectsDisabled.Add(deviceId); else _micEffectsDisabled.Remove(deviceId);
            MicEffectsChanged?.Invoke(deviceId);
        }

        internal void OnJackPlugged(CxHDAudioJack jack)
        {
            JackStatusChanged?.Invoke(jack, jack.PluginStatus);
            CxHDAudioRenderDevice endPoint = jack.EndPoint as CxHDAudioRenderDevice;
            if (endPoint != null)
            {
                EndPointChanged?.Invoke(endPoint.DeviceID, NewEndPointChange.EndPointStateChanged);
                if (endPoint.RenderDeviceType == CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE)
                {
                    HeadphoneStatusChanged?.Invoke(jack.PluginStatus);
                }
            }
        }
        #endregion
    }

    /// <summary>A jack of the codec; plugging it sets the plugged state of the endpoint it serves.</summary>
    public class CxHDAudioJack
    {
        private readonly CxHDAudioFactory _factory;
        private CxJackPluginStatus _pluginStatus = CxJackPluginStatus.CxJackPlugged;

        public CxHDAudioJack(CxHDAudioFactory factory, string name, CxHDAudioEndPoint endPoint, params CxJackFunction[] functions)
        {
            _factory = factory;
            Name = name;
            EndPoint = endPoint;
            SupportedFunctions = functions;
            Function = functions.Length > 0 ? functions[0] : CxJackFunction.Empty;
        }

        public string Name { get; }
        public CxHDAudioEndPoint EndPoint { get; }
        public CxJackFunction[] SupportedFunctions { get; }
        public bool IsRetaskable { get { return SupportedFunctions.Length > 1; } }

        /// <summary>Retasking accepts only a function the jack supports.</summary>
        public CxJackFunction Function
        {
            get { return _function; }
            set
            {
                if (Array.IndexOf(SupportedFunctions, value) < 0)
                {
                    throw new ArgumentException("The jack cannot take this function", nameof(value));
                }
                _function = value;
            }
        }
        private CxJackFunction _function;

        public CxJackPluginStatus PluginStatus
        {
            get { return _pluginStatus; }
            set
            {
                _pluginStatus = value;
                if (EndPoint != null)
                {
                    EndPoint.IsPluggedIn = value == CxJackPluginStatus.CxJackPlugged;
                }
                _factory.OnJackPlugged(this);
            }
        }
    }
}
