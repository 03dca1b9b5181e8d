using System;
using System.Runtime.InteropServices;

namespace SmartAudio.Core
{
    /// <summary>
    /// Values shared by the whole application: registry places, limits and Win32 calls.
    /// </summary>
    public static class GlobalDefinitions
    {
        #region Registry
        public const string CallarioRegistryKey = @"SOFTWARE\SmartAudio";
        public const string AppMixerKey = CallarioRegistryKey + @"\Mixer";
        public const string AppMicTrayKey = CallarioRegistryKey + @"\MicTray";
        public const string AppSyncKey = CallarioRegistryKey + @"\AppSync";

        public const string MutePlaybackRegValue = "MutePlayback";
        public const string MuteCaptureRegValue = "MuteCapture";
        public const string GlobalMutePlaybackRegValue = "GlobalMutePlayback";
        public const string GlobalMuteCaptureRegValue = "GlobalMuteCapture";
        public const string GlobalMuteStatusPlaybackRegValue = "GlobalMuteStatusPlayback";
        public const string GlobalMuteStatusCaptureRegValue = "GlobalMuteStatusCapture";
        #endregion

        /// <summary>
        /// Headphone volume, in percent, above which the headphone limiter warns.
        /// </summary>
        public const uint HeadphoneLimitThreshold = 60;

        /// <summary>
        /// The capture global mute status read before a stream mode change; it is applied to the
        /// capture endpoints at the next refresh.
        /// </summary>
        public static bool StreamModeGlobalMuteStatusCapture { get; set; }

        /// <summary>
        /// Master volume and mute of a group of endpoints, passed between the master sliders and
        /// the endpoint sliders.
        /// </summary>
        public class MasterVolumeMute
        {
            public double volume;
            public bool allEndpointsMuted;
            public bool isInitialized;
            public double changeLength;
        }

        /// <summary>
        /// The SSP status as the flow application numbers it.
        /// </summary>
        public enum SspValues
        {
            SSP_VALUE_DISABLED = 0,
            SSP_VALUE_GENERAL = 1,
            SSP_VALUE_ENVIRONMENT = 2,
            SSP_VALUE_VOICE = 3,
            SSP_VALUE_PERSONIZATION = 4
        }

        #region Win32
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        #endregion
    }
}
