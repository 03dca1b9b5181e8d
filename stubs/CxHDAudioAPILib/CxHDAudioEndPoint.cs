// Stand-in for the audio driver's COM API (CxHDAudioAPILib): the endpoints of the in-memory codec,
// their master volume controls and their channels. Every getter returns what a setter or the
// layout of CxHDAudioFactory put there.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CxHDAudioAPILib
{
    public interface ICxHDVolumeControl
    {
        void GetRange(out double min, out double max);
    }

    /// <summary>
    /// Volume and mute of one endpoint. Volume is in percent (0 to 100); VolumeDb maps the same
    /// level linearly onto the codec's dB range and refuses values outside it.
    /// </summary>
    public class CxHDMasterVolumeControl : ICxHDVolumeControl
    {
        private const double MinDb = -65.25;
        private const double MaxDb = 0.0;
        private readonly double _maxBoost;
        private readonly double _boostStep;
        private double _volume;
        private bool _mute;
        private double _boost;

        public CxHDMasterVolumeControl(double volume, double maxBoost, double boostStep)
        {
            _volume = volume;
            _maxBoost = maxBoost;
            _boostStep = boostStep;
        }

        public event Action<double> VolumeChanged;
        public event Action<bool> MuteChanged;

        public void GetRange(out double min, out double max)
        {
            min = 0;
            max = 100;
        }

        public double Volume
        {
            get { return _volume; }
            set
            {
                double volume = Math.Max(0, Math.Min(100, value));
                if (volume != _volume)
                {
                    _volume = volume;
                    VolumeChanged?.Invoke(_volume);
                }
            }
        }

        public double VolumeDb
        {
            get { return MinDb + (MaxDb - MinDb) * _volume / 100; }
            set
            {
                if (value < MinDb || value > MaxDb)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Outside the codec's dB range");
                }
                Volume = (value - MinDb) / (MaxDb - MinDb) * 100;
            }
        }

        public bool Mute
        {
            get { return _mute; }
            set
            {
                if (value != _mute)
                {
                    _mute = value;
                    MuteChanged?.Invoke(_mute);
                }
            }
        }

        public void BoostRange(out double minBoost, out double maxBoost, out double boostStep)
        {
            minBoost = 0;
            maxBoost = _maxBoost;
            boostStep = _boostStep;
        }

        /// <summary>The codec takes the boost in whole steps inside its range.</summary>
        public double Boost
        {
            get { return _boost; }
            set
            {
                double boost = _boostStep > 0 ? Math.Round(value / _boostStep) * _boostStep : 0;
                _boost = Math.Max(0, Math.Min(_maxBoost, boost));
            }
        }
    }

    public class CxHDAudioChannel
    {
        public CxHDAudioChannel(string name)
        {
            Name = name;
            Volume = 100;
        }

        public string Name { get; }

        /// <summary>Channel level in percent.</summary>
        public double Volume { get; set; }
    }

    /// <summary>The channels of one endpoint, left first.</summary>
    public class CxHDAudioChannelEnumeratorClass : IEnumerable<CxHDAudioChannel>
    {
        private readonly List<CxHDAudioChannel> _channels = new List<CxHDAudioChannel>();

        public CxHDAudioChannelEnumeratorClass(params string[] names)
        {
            foreach (string name in names)
            {
                _channels.Add(new CxHDAudioChannel(name));
            }
        }

        public int Count { get { return _channels.Count; } }

        public CxHDAudioChannel this[int index] { get { return _channels[index]; } }

        public IEnumerator<CxHDAudioChannel> GetEnumerator() { return _channels.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CxHDAudioEndPoint
    {
        private readonly CxHDAudioFactory _factory;
        private CxHDMasterVolumeControl _masterVolume;
        private bool _default;
        private bool _defaultComm;

        public CxHDAudioEndPoint(CxHDAudioFactory factory, string deviceId, string friendlyName, CxHDMasterVolumeControl masterVolume)
        {
            _factory = factory;
            DeviceID = deviceId;
            FriendlyName = friendlyName;
            _masterVolume = masterVolume;
            Channels = new CxHDAudioChannelEnumeratorClass("Left", "Right");
            IsEnabled = true;
            IsPluggedIn = true;
        }

        public event Action<CxHDMasterVolumeControl> MasterVolumeControlChanged;

        public string DeviceID { get; }
        public string FriendlyName { get; }
        public CxHDAudioChannelEnumeratorClass Channels { get; }
        public bool IsCallario { get; set; }
        public bool IsIntel { get; set; }
        public bool IsUsb { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsPluggedIn { get; set; }

        /// <summary>Replacing the control is reported to listeners, as the driver does.</summary>
        public CxHDMasterVolumeControl MasterVolume
        {
            get { return _masterVolume; }
            set
            {
                _masterVolume = value;
                MasterVolumeControlChanged?.Invoke(value);
            }
        }

        /// <summary>Making one endpoint the default takes the flag from the others of its flow.</summary>
        public bool DefaultEndPoint
        {
            get { return _default; }
            set
            {
                foreach (CxHDAudioEndPoint other in _factory.EndPointsOfFlow(this))
                {
                    other._default = false;
                }
                _default = value;
            }
        }

        public bool DefaultCommEndPoint
        {
            get { return _defaultComm; }
            set
            {
                foreach (CxHDAudioEndPoint other in _factory.EndPointsOfFlow(this))
                {
                    other._defaultComm = false;
                }
                _defaultComm = value;
            }
        }
    }

    public class CxHDAudioRenderDevice : CxHDAudioEndPoint
    {
        public CxHDAudioRenderDevice(CxHDAudioFactory factory, string deviceId, string friendlyName, CxRenderDeviceType renderDeviceType)
            : base(factory, deviceId, friendlyName, new CxHDMasterVolumeControl(50, 0, 0))
        {
            RenderDeviceType = renderDeviceType;
        }

        public CxRenderDeviceType RenderDeviceType { get; }
    }

    public class CxHDAudioCaptureDevice : CxHDAudioEndPoint
    {
        public CxHDAudioCaptureDevice(CxHDAudioFactory factory, string deviceId, string friendlyName, CxCaptureDeviceType captureDeviceType)
            : base(factory, deviceId, friendlyName, new CxHDMasterVolumeControl(80, 30, 10))
        {
            CaptureDeviceType = captureDeviceType;
        }

        public CxCaptureDeviceType CaptureDeviceType { get; }
    }
}
