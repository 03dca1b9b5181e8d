/*
 * Covers several pieces: how VoipPageClient picks its microphone from the device's endpoint list,
 * and how VoiceEffectsVM keeps the private chat and conference room modes exclusive while writing
 * through to the device. It also checks that restoring defaults depends on a delegate being set
 * and that a mic-effects change on the device is broadcast through the mediator. Finally, it
 * checks how UwpLauncher builds its arguments and reads the launcher's exit code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.General.Client.VoipPage;
using SmartAudio.General.Shared;
using Xunit;

namespace SmartAudio.General.Tests
{
    public class VoipTests
    {
        [Fact]
        public void VoipClientTakesTheFirstMicrophoneOrNone()
        {
            CxHDAudioFactory device = new CxHDAudioFactory();
            CxHDAudioCaptureDevice headset = new CxHDAudioCaptureDevice(device, "headset", "Headset Microphone (HD Audio)", CxCaptureDeviceType.CX_CAPTURE_DEVICE_TYPE_HEADSET_MICROPHONE);
            device.AddEndPoint(headset);
            // EndPoints[2] is the first microphone of a fresh device, so it wins over the headset
            // appended after it.
            Assert.Same(device.EndPoints[2], new VoipPageClient(new CxAudioFeatureFactory(device, null, ClientManager.Instance)).MICAudioEndPoint);

            // With that microphone removed, the headset is picked and the Line In endpoint is
            // passed over.
            device.RemoveEndPoint(device.EndPoints[2]);
            Assert.Same(headset, new VoipPageClient(new CxAudioFeatureFactory(device, null, ClientManager.Instance)).MICAudioEndPoint);

            device.RemoveEndPoint(headset);
            // With no microphone left, the endpoint is null rather than an error.
            Assert.Null(new VoipPageClient(new CxAudioFeatureFactory(device, null, ClientManager.Instance)).MICAudioEndPoint);
        }

        [Fact]
        public void PrivateChatAndConferenceRoomExcludeEachOther()
        {
            CxHDAudioVoiceEffects effects = new CxHDAudioFactory().VoiceEffects;
            VoiceEffectsVM vm = new VoiceEffectsVM(effects);
            List<string> changed = new List<string>();
            vm.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Turning private chat on also raises a change for IsConferenceRoom, so anything bound
            // to the other mode refreshes.
            vm.IsPrivateChat = true;
            Assert.Contains("IsConferenceRoom", changed);
            vm.IsConferenceRoom = true;
            Assert.False(vm.IsPrivateChat);
            Assert.Equal(CxVOIPMode.CxVOIPMode_ConferenceRoom, effects.VoiceOverIPMode);
            // Setting private chat to false also clears conference room, leaving neither mode
            // selected.
            vm.IsPrivateChat = false;
            Assert.False(vm.IsConferenceRoom);

            changed.Clear();
            vm.FM_KeyboardNoiseSuppression = true;
            Assert.True(effects.FM_KeyboardNoiseSuppression);
            // A plain effect flag writes straight to the device and raises only its own property
            // name.
            Assert.Equal(new[] { "FM_KeyboardNoiseSuppression" }, changed);
        }

        [Fact]
        public void VoipAndVoiceEffectClientsRestoreThroughTheirPage()
        {
            CxAudioFeatureFactory features = new CxAudioFeatureFactory(new CxHDAudioFactory(), null, ClientManager.Instance);
            VoipPageClient voip = new VoipPageClient(features);
            VoiceEffectPageClient voiceEffects = new VoiceEffectPageClient(features);
            int restored = 0;

            // Without a RestoreDefaults delegate each page reports false; once one is set, a
            // restore runs it and reports true.
            Assert.False(voip.OnRestoreToDefaults(null));
            Assert.False(voiceEffects.OnRestoreToDefaults(null));
            voip.RestoreDefaults = () => restored++;
            voiceEffects.RestoreDefaults = () => restored++;
            Assert.True(voip.OnRestoreToDefaults(null));
            Assert.True(voiceEffects.OnRestoreToDefaults(null));
            Assert.Equal(2, restored);
        }

        [Fact]
        public void MicEffectsChangeOnTheDeviceIsBroadcast()
        {
            new ApplicationController().Initialize();
            string checkedDevice = null;
            ClientManager.Instance.Mediator.Register(Mediator.Messages.MicEffectsSupportedChecked, param => checkedDevice = (string)param);
            CxHDAudioFactory device = ClientManager.Instance.AudioFactory;

            // Disabling all effects on the microphone broadcasts MicEffectsSupportedChecked with
            // that endpoint's DeviceID as the parameter.
            device.DisableMicAllEffects(device.EndPoints[2].DeviceID, true);

            Assert.Equal(device.EndPoints[2].DeviceID, checkedDevice);
            Assert.True(device.get_IsDisableMicAllEffects(checkedDevice));
        }

        [Fact]
        public void LauncherCommandLineAndExitCode()
        {
            // The launcher is looked up by this relative name in the current directory.
            const string launcher = ".\\UwpLauncher.exe";
            try
            {
                foreach (int code in new[] { 1, 0 })
                {
                    // A shell script stands in for the launcher: it saves its arguments and exits
                    // with the chosen code. SetUnixFileMode makes it executable, so this test
                    // needs a Unix host.
                    File.WriteAllText(launcher, "#!/bin/sh\necho \"$@\" > launcher.args\nexit " + code + "\n");
                    File.SetUnixFileMode(launcher, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

                    bool answered = UwpLauncher.Singleton.SentCommand(UwpLauncher.UwpLauncherCmd.CheckAppInstalled, new object[] { "app:", "pfn" });

                    // CheckAppInstalled counts as answered only on exit code 1, and its two values
                    // follow /check separated by spaces.
                    Assert.Equal(code == 1, answered);
                    Assert.Equal("/check app: pfn", File.ReadAllText("launcher.args").Trim());
                }
                // SilentRecord sends /silentrec with no further arguments.
                UwpLauncher.Singleton.SentCommand(UwpLauncher.UwpLauncherCmd.SilentRecord);
                Assert.Equal("/silentrec", File.ReadAllText("launcher.args").Trim());
            }
            finally
            {
                File.Delete(launcher);
                File.Delete("launcher.args");
            }
            // Once the launcher file is gone, sending a command returns false instead of throwing.
            Assert.False(UwpLauncher.Singleton.SentCommand(UwpLauncher.UwpLauncherCmd.SilentRecord));
        }
    }
}
