using System;
using CxHDAudioAPILib;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core.Client.CnxtRender
{
    /// <summary>
    /// Creates the render clients once the client manager they report to exists.
    /// </summary>
    public class CnxtRenderClientFactory
    {
        public IClientManager ClientManager { get; private set; }

        public bool CreateObjects(IClientManager clientManager)
        {
            ClientManager = clientManager;
            return clientManager != null;
        }
    }
}

namespace SmartAudio.Core.CxHDAudioAPIHandlers
{
    /// <summary>
    /// The boost of a capture endpoint, in the steps its master volume control takes.
    /// </summary>
    public class MicrophoneBoost
    {
        public MicrophoneBoost(CxHDMasterVolumeControl masterVolumeControl)
        {
            double minBoost;
            double maxBoost;
            double boostStep;
            masterVolumeControl.BoostRange(out minBoost, out maxBoost, out boostStep);
            BoostStep = boostStep;
        }

        public double BoostStep { get; private set; }
    }
}

namespace SmartAudio.Core.SmartAudioAPIHandlers
{
    /// <summary>
    /// The mixer's default levels: dB positions per endpoint kind, and the boost in steps.
    /// </summary>
    public class RestoreDefaultsClient
    {
        /// <summary>
        /// Default microphone boost, in boost steps.
        /// </summary>
        public const int DefGainSettings = 1;

        public RestoreDefaultsClient(CxHDAudioFactory audioFactory)
        {
        }

        public double InitialMasterPlaybackPos { get; private set; }
        public double InitialHeadphonePos { get; private set; }
        public double InitialMicCapturePos { get; private set; }
        public double InitialLineInCapturePos { get; private set; }
        public double InitialWaveOutMixCapturePos { get; private set; }

        public void GetMixerDefaults()
        {
            InitialMasterPlaybackPos = -12.0;
            InitialHeadphonePos = -20.0;
            InitialMicCapturePos = -6.0;
            InitialLineInCapturePos = -6.0;
            InitialWaveOutMixCapturePos = -12.0;
        }

        /// <summary>
        /// The default level of an endpoint kind in percent, the amplitude ratio of its dB default:
        /// -20 dB gives 10.
        /// </summary>
        public double GetDefaultVolume(bool isPlayback, bool isHeadphone)
        {
            double db = isPlayback ? (isHeadphone ? InitialHeadphonePos : InitialMasterPlaybackPos) : InitialMicCapturePos;
            return 100 * Math.Pow(10, db / 20);
        }
    }
}
