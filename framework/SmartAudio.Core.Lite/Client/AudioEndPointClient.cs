/*
 * Wraps one driver endpoint for the pages, sorting it by kind (render or capture, headphone,
 * mixer, line-in, microphone, SSP) and passing volume and mute straight to the endpoint's current
 * master volume control. The constructor subscribes to that control and to the endpoint's
 * control-change event; when the device swaps controls, Watch moves the subscriptions so later
 * volume and mute events come from the new control. Release undoes both subscriptions and must be
 * called before a client is dropped, as the enumerator's Update does. The static enumerator
 * exposes the capture endpoints of whichever endpoint enumerator was built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CxHDAudioAPILib;
using Microsoft.Win32;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Interfaces;
using SmartAudio.Core.SmartAudioAPIHandlers;
using SmartAudio.Core.WinSDKHelpers;

namespace SmartAudio.Core.Client
{
    /// <summary>
    /// One endpoint of the device as the pages see it. Volume (percent) and mute go to the
    /// endpoint's master volume control; the device's volume, mute and master-control changes are
    /// forwarded through OnVolumeChanged, OnMuted and OnMasterVolumeControlChanged.
    /// </summary>
    public class AudioEndPointClient : IAudioEndPoint
    {
        #region Members
        /// <summary>
        /// Shared settings object; isFirstExist adds to its KnownEndpoints list and saves it.
        /// </summary>
        private readonly SmartAudioSettings _settings;
        /// <summary>
        /// The control whose VolumeChanged and MuteChanged events are subscribed now, or null after
        /// Release; Watch keeps it in step so each subscription is undone once.
        /// </summary>
        private CxHDMasterVolumeControl _watchedControl;
        #endregion

        #region ctor
        public AudioEndPointClient(CxHDAudioEndPoint endPoint, CxHDAudioFactory audioFactory, SmartAudioSettings settings)
        {
            EndPoint = endPoint;
            AudioFactory = audioFactory;
            _settings = settings;
            // Mixer defaults are read once per client, so each rebuild of the endpoint list reads
            // them again.
            mixerClient = new RestoreDefaultsClient(audioFactory);
            mixerClient.GetMixerDefaults();
            // Subscribes to the control the endpoint reports now;
            // OnDeviceMasterVolumeControlChanged moves the subscription when the device replaces
            // it.
            Watch(endPoint.MasterVolume);
            endPoint.MasterVolumeControlChanged += OnDeviceMasterVolumeControlChanged;
        }
        #endregion

        #region Events
        public event VolumeChangedHandler OnVolumeChanged;
        public event Action<CxHDMasterVolumeControl> OnMasterVolumeControlChanged;
        public event Action<int, string> OnMuted;
        #endregion

        #region Device
        public CxHDAudioEndPoint EndPoint { get; private set; }

        public CxHDAudioFactory AudioFactory { get; private set; }

        public CxHDMasterVolumeControl MasterVolumeControl
        {
            get { return EndPoint.MasterVolume; }
        }

        /// <summary>
        /// The mixer defaults, for the percent volume an endpoint gets when its dB default fails.
        /// </summary>
        public RestoreDefaultsClient mixerClient { get; private set; }

        public IEnumerable<AudioChannelVolume> AvailableChannels
        {
            // Builds new wrappers on every read, over the endpoint's channels at that moment.
            get { return EndPoint.Channels.Select(channel => new AudioChannelVolume(channel)).ToArray(); }
        }
        #endregion

        #region Names
        public string FriendlyName
        {
            get { return EndPoint.FriendlyName; }
        }

        public string DisplayName
        {
            get { return EndPoint.FriendlyName; }
        }

        /// <summary>
        /// The endpoint's own name, without the device part: "Speakers (HD Audio)" gives
        /// "Speakers".
        /// </summary>
        public string EndPointName
        {
            get
            {
                int device = EndPoint.FriendlyName.IndexOf(" (", StringComparison.Ordinal);
                // Only a name with text before " (" is cut; a name that begins with " (" or has no
                // such part is returned whole.
                return device > 0 ? EndPoint.FriendlyName.Substring(0, device) : EndPoint.FriendlyName;
            }
        }
        #endregion

        #region Kind
        public CxRenderDeviceType RenderDeviceType
        {
            get
            {
                CxHDAudioRenderDevice render = EndPoint as CxHDAudioRenderDevice;
                // A capture endpoint gets 0 here, so IsHeadphone is false for it.
                return render != null ? render.RenderDeviceType : 0;
            }
        }

        public CxCaptureDeviceType CaptureDeviceType
        {
            get
            {
                CxHDAudioCaptureDevice capture = EndPoint as CxHDAudioCaptureDevice;
                return capture != null ? capture.CaptureDeviceType : 0;
            }
        }

        public bool IsRenderEndPoint
        {
            get { return EndPoint is CxHDAudioRenderDevice; }
        }

        public bool IsRenderDevice
        {
            get { return IsRenderEndPoint; }
        }

        public bool IsPlaybackEndPoint
        {
            get { return IsRenderEndPoint; }
        }

        public bool IsCaptureDevice
        {
            get { return EndPoint is CxHDAudioCaptureDevice; }
        }

        public bool IsHeadphone
        {
            get { return RenderDeviceType == CxRenderDeviceType.CXRENDERDEVICETYPE_HEADPHONE; }
        }

        /// <summary>
        /// A capture endpoint that records what the device plays.
        /// </summary>
        public bool IsMixerEndPoint
        {
            get { return CaptureDeviceType == CxCaptureDeviceType.CxCaptureDeviceType_StereoMix; }
        }

        public bool IsLineInEndPoint
        {
            get { return CaptureDeviceType == CxCaptureDeviceType.CxCaptureDeviceType_Input; }
        }

        public bool IsMicrophoneEndPoint
        {
            // Any capture endpoint that is neither line-in nor stereo mix counts as a microphone.
            get { return IsCaptureDevice && !IsLineInEndPoint && !IsMixerEndPoint; }
        }

        public bool IsUsbEndPoint
        {
            get { return EndPoint.IsUsb; }
        }

        /// <summary>
        /// A microphone whose AudioSmart SSP is on.
        /// </summary>
        public bool IsSspEndPoint
        {
            // The microphone test comes first, so DeviceIOConfig is only queried for microphones.
            get { return IsMicrophoneEndPoint && AudioFactory.DeviceIOConfig.GetAudioSmartSSP(EndPoint.DeviceID) != CxAudioSmartSSPStatus.SSP_VALUE_DISABLED; }
        }

        /// <summary>
        /// A headset or headphone microphone is plugged into the device.
        /// </summary>
        public bool IsExtMicConnected
        {
            get
            {
                // Looks at every capture endpoint of the factory, not only this one, so every
                // client gives the same answer.
                return AudioFactory.EndPoints.OfType<CxHDAudioCaptureDevice>().Any(capture => capture.IsPluggedIn &&
                    (capture.CaptureDeviceType == CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_HEADSET_MICROPHONE ||
                     capture.CaptureDeviceType == CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_HEADPHONE_MICROPHONE));
            }
        }
        #endregion

        #region State
        public bool IsEndPointEnabled
        {
            get { return EndPoint.IsEnabled; }
        }

        public bool IsPluggedIN
        {
            get { return EndPoint.IsPluggedIn; }
        }

        /// <summary>
        /// True the first time it is asked for an endpoint never seen before; asking records the
        /// endpoint as seen.
        /// </summary>
        public bool isFirstExist
        {
            get
            {
                // The test is by DeviceID, so a re-created client for the same endpoint gets
                // false.
                if (_settings.KnownEndpoints.Contains(EndPoint.DeviceID))
                {
                    return false;
                }
                // Adds and saves before returning true, so only the first read for a new endpoint
                // returns true.
                _settings.KnownEndpoints.Add(EndPoint.DeviceID);
                _settings.Save();
                return true;
            }
        }

        public double Volume
        {
            get { return EndPoint.MasterVolume.Volume; }
            set { EndPoint.MasterVolume.Volume = value; }
        }

        public bool Mute
        {
            get { return EndPoint.MasterVolume.Mute; }
            set { EndPoint.MasterVolume.Mute = value; }
        }

        /// <summary>
        /// Keeps the endpoint's volume under the mixer key, for the master sliders.
        /// </summary>
        public void UpdateVolumeRegistry(double volume)
        {
            // Math.Round rounds halves to even by default: 42.5 is stored as 42 and 43.5 as 44.
            // The value is named by the endpoint's DeviceID.
            RegistryUtils.WriteInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppMixerKey, EndPoint.DeviceID, (int)Math.Round(volume));
        }
        #endregion

        #region Device events
        /// <summary>
        /// Stops forwarding the device's events.
        /// </summary>
        public void Release()
        {
            // Undoes the constructor's subscription so a released client no longer reacts to
            // control swaps.
            EndPoint.MasterVolumeControlChanged -= OnDeviceMasterVolumeControlChanged;
            // Passing null unsubscribes from the watched control and leaves nothing watched.
            Watch(null);
        }

        private void Watch(CxHDMasterVolumeControl masterVolumeControl)
        {
            // Unsubscribes from the old control before changing it, so a repeated Watch never
            // leaves two subscriptions on one control.
            if (_watchedControl != null)
            {
                _watchedControl.VolumeChanged -= OnDeviceVolumeChanged;
                _watchedControl.MuteChanged -= OnDeviceMuteChanged;
            }
            _watchedControl = masterVolumeControl;
            if (_watchedControl != null)
            {
                _watchedControl.VolumeChanged += OnDeviceVolumeChanged;
                _watchedControl.MuteChanged += OnDeviceMuteChanged;
            }
        }

        private void OnDeviceMasterVolumeControlChanged(CxHDMasterVolumeControl masterVolumeControl)
        {
            // Moves the subscriptions before notifying, so listeners that react at once already
            // hear the new control's events.
            Watch(masterVolumeControl);
            OnMasterVolumeControlChanged?.Invoke(masterVolumeControl);
        }

        private void OnDeviceVolumeChanged(double volume)
        {
            OnVolumeChanged?.Invoke(volume, EndPoint.DeviceID);
        }

        private void OnDeviceMuteChanged(bool mute)
        {
            // Mute reaches listeners as 1 for muted and 0 for unmuted, together with the
            // endpoint's DeviceID.
            OnMuted?.Invoke(mute ? 1 : 0, EndPoint.DeviceID);
        }
        #endregion
    }

    /// <summary>
    /// The endpoints of the device the application is connected to.
    /// </summary>
    public static class AudioEndPointClientEnumerator
    {
        /// <summary>
        /// Set by the AudioEndPointEnumeratorCore constructor, so the enumerator built last is the
        /// one used.
        /// </summary>
        internal static AudioEndPointEnumeratorCore Current { get; set; }

        public static AudioEndPointClient DefaultCaptureEndpoint
        {
            // Null when no enumerator exists yet or no capture endpoint is marked as the default.
            get { return Current == null ? null : Current.AvailableCaptureEndPoints.FirstOrDefault(client => client.EndPoint.DefaultEndPoint); }
        }
    }
}
