/*
 * Each test builds a fresh CxHDAudioFactory device, drives it directly or through the mixer page
 * clients built over it, and asserts that the change shows up on the other side. The tests cover
 * channel balance, endpoint volume and mute, and endpoint list refreshes when endpoints are added,
 * removed or unplugged. They also cover first-seen tracking kept in settings, default volumes
 * computed from stored positions, and the Mediator's register, notify and unregister rules.
 */
using System.Collections.Generic;
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Client;
using SmartAudio.Core.SmartAudioAPIHandlers;
using SmartAudio.General.Client;
using SmartAudio.General.Client.MixerPage;
using Xunit;

namespace SmartAudio.General.Tests
{
    public class MixerTests
    {
        /// <summary>
        /// Passes null as the second factory argument and the process-wide ClientManager.Instance,
        /// so every client built here shares that singleton's state; the assembly attribute in
        /// StartTests runs tests one at a time, which keeps that sharing from racing.
        /// </summary>
        private static MixerPageClient NewMixerClient(CxHDAudioFactory device)
        {
            return new MixerPageClient(new CxAudioFeatureFactory(device, null, ClientManager.Instance));
        }

        /// <summary>
        /// Single throws when no endpoint, or more than one, carries the name, so a missing or
        /// duplicated endpoint fails the test at once.
        /// </summary>
        private static AudioEndPointClient EndPoint(MixerPageClient client, string name)
        {
            return client.MixerSettings.EndPointEnumeratorCore.AvailableEndPoints.Single(e => e.EndPointName == name);
        }

        [Fact]
        public void BalanceReadsTheChannelsAndKeepsTheLouderSideAtTheMasterVolume()
        {
            // The cast expects the first endpoint of a fresh factory to be the speakers render
            // device.
            CxHDAudioRenderDevice speakers = (CxHDAudioRenderDevice)new CxHDAudioFactory().EndPoints[0];
            ChannelBalance balance = new ChannelBalance { AudioChannelEnumerator = speakers.Channels, MasterVolumeControlClass = speakers.MasterVolume };
            speakers.MasterVolume.Volume = 80;

            // With both channels at the same level the balance reads as centred, 50.
            Assert.Equal(50, balance.Value);
            speakers.Channels[0].Volume = 80;
            speakers.Channels[1].Volume = 40;
            // Left at 80 and right at 40 reads 25, which matches 50 × 40 / 80: the quieter side's
            // share of the louder one scales the distance from the left end to centre.
            Assert.Equal(25, balance.Value);

            // Writing 75 mirrors that case: the right side becomes the louder one and takes the
            // master volume of 80, while the left drops to half of it, 40.
            balance.Value = 75;
            Assert.Equal(40, speakers.Channels[0].Volume);
            Assert.Equal(80, speakers.Channels[1].Volume);
            balance.Value = 50;
            // Back at centre, both channels return to the master volume.
            Assert.Equal(new[] { 80.0, 80.0 }, speakers.Channels.Select(c => c.Volume));
        }

        [Fact]
        public void EndPointVolumeAndMuteReachTheDeviceAndItsChangesComeBack()
        {
            CxHDAudioFactory device = new CxHDAudioFactory();
            AudioEndPointClient speakers = EndPoint(NewMixerClient(device), "Speakers");
            List<string> heard = new List<string>();
            speakers.OnVolumeChanged += (volume, context) => heard.Add("volume " + volume);
            speakers.OnMuted += (mute, context) => heard.Add("mute " + mute);
            speakers.OnMasterVolumeControlChanged += control => heard.Add("control");

            // Writes on the endpoint client land on the device's master volume control.
            speakers.Volume = 30;
            speakers.Mute = true;
            Assert.Equal(30, device.EndPoints[0].MasterVolume.Volume);
            Assert.True(device.EndPoints[0].MasterVolume.Mute);

            CxHDMasterVolumeControl replaced = new CxHDMasterVolumeControl(10, 0, 0);
            device.EndPoints[0].MasterVolume = replaced;
            replaced.Volume = 20;
            // Mute arrives as 1 rather than True, so the handler's mute argument is not a bool.
            // Swapping the control raises the control event once, and a later change on the new
            // control still reaches the client, so the client follows the replacement rather than
            // the old control.
            Assert.Equal(new[] { "volume 30", "mute 1", "control", "volume 20" }, heard);
            Assert.Same(replaced, speakers.MasterVolumeControl);
        }

        [Fact]
        public void EndPointListsFollowTheDevice()
        {
            CxHDAudioFactory device = new CxHDAudioFactory();
            AudioEndPointEnumeratorCore endPoints = NewMixerClient(device).MixerSettings.EndPointEnumeratorCore;
            List<NewEndPointChange> refreshes = new List<NewEndPointChange>();
            endPoints.OnRefreshEndpoints += (id, change) => refreshes.Add(change);

            // A fresh device lists two render and two capture endpoints, in this order.
            Assert.Equal(new[] { "Speakers", "Headphones" }, endPoints.AvailableRenderEndPoints.Select(e => e.EndPointName));
            Assert.Equal(new[] { "Microphone", "Line In" }, endPoints.AvailableCaptureEndPoints.Select(e => e.EndPointName));
            Assert.Equal(2, endPoints.RenderEndpointsEnabled);

            AudioEndPointClient oldSpeakers = endPoints.AvailableRenderEndPoints.First();
            bool oldClientHeard = false;
            oldSpeakers.OnVolumeChanged += (volume, context) => oldClientHeard = true;
            // The added endpoint is disabled, so it joins the render list without raising
            // RenderEndpointsEnabled.
            CxHDAudioRenderDevice hdmi = new CxHDAudioRenderDevice(device, "hdmi", "HDMI (HD Audio)", CxRenderDeviceType.CxRenderDeviceType_Speaker) { IsEnabled = false };
            device.AddEndPoint(hdmi);
            Assert.Equal(3, endPoints.AvailableRenderEndPoints.Count());
            Assert.Equal(2, endPoints.RenderEndpointsEnabled);
            device.EndPoints[0].MasterVolume.Volume = 5;
            // After the refresh, the earlier speakers client no longer hears device volume
            // changes.
            Assert.False(oldClientHeard);

            // Unplugging the first jack marks the headphone endpoint unplugged and raises a
            // state-change refresh.
            device.Jacks[0].PluginStatus = CxJackPluginStatus.CxJackUnplugged;
            Assert.False(endPoints.AvailableRenderEndPoints.Single(e => e.IsHeadphone).IsPluggedIN);
            device.RemoveEndPoint(hdmi);
            Assert.Equal(2, endPoints.AvailableRenderEndPoints.Count());
            // Exactly one refresh per add, unplug and remove, in that order; the direct volume
            // change raised none.
            Assert.Equal(new[] { NewEndPointChange.EndPointAdded, NewEndPointChange.EndPointStateChanged, NewEndPointChange.EndPointRemoved }, refreshes);
        }

        [Fact]
        public void AnEndPointIsFirstSeenOnlyOnce()
        {
            // A new empty temp file as settings means no earlier run can already have marked the
            // microphone as seen.
            ClientManager.Instance.Settings = SmartAudioSettings.Load(System.IO.Path.GetTempFileName());
            AudioEndPointClient microphone = EndPoint(NewMixerClient(new CxHDAudioFactory()), "Microphone");

            // The flag is true only on its first read; later reads, and even a new client over a
            // new device, report false, so the seen mark outlives the client.
            Assert.True(microphone.isFirstExist);
            Assert.False(microphone.isFirstExist);
            Assert.False(EndPoint(NewMixerClient(new CxHDAudioFactory()), "Microphone").isFirstExist);
        }

        [Fact]
        public void DefaultsDependOnTheEndPointKind()
        {
            RestoreDefaultsClient defaults = new RestoreDefaultsClient(new CxHDAudioFactory());
            // Loads the mixer defaults before the initial positions are read below.
            defaults.GetMixerDefaults();

            // The first flag selects playback (true) or microphone capture (false). With both
            // flags true the default is a fixed 10. The other two cases turn a position into 100 ×
            // 10^(pos / 20); for example, a position of -20 gives 10. Both sides are compared to 6
            // decimal places.
            Assert.Equal(10, defaults.GetDefaultVolume(true, true), 6);
            Assert.Equal(100 * System.Math.Pow(10, defaults.InitialMasterPlaybackPos / 20), defaults.GetDefaultVolume(true, false), 6);
            Assert.Equal(100 * System.Math.Pow(10, defaults.InitialMicCapturePos / 20), defaults.GetDefaultVolume(false, true), 6);
        }

        [Fact]
        public void MediatorCallsTheColleaguesRegisteredForAMessage()
        {
            Mediator mediator = new Mediator();
            List<string> calls = new List<string>();
            System.Action<object> first = param => calls.Add("first " + param);
            System.Action<object> second = null;
            // second unregisters itself while it is being notified, so it runs only on the first
            // notification, and the notify loop must tolerate that removal.
            second = param => { calls.Add("second " + param); mediator.Unregister(Mediator.Messages.RefreshUI, second); };
            mediator.Register(Mediator.Messages.RefreshUI, first);
            mediator.Register(Mediator.Messages.RefreshUI, second);
            mediator.Register(Mediator.Messages.MasterMuteChanged, param => calls.Add("other"));

            mediator.NotifyColleagues(Mediator.Messages.RefreshUI, 1);
            mediator.NotifyColleagues(Mediator.Messages.RefreshUI, 2);
            mediator.Unregister(Mediator.Messages.RefreshUI, first);
            // With both RefreshUI colleagues gone, this notification reaches nobody.
            mediator.NotifyColleagues(Mediator.Messages.RefreshUI);
            mediator.UnregisterAll(Mediator.Messages.MasterMuteChanged);
            // UnregisterAll dropped the only MasterMuteChanged colleague, so "other" never
            // appears.
            mediator.NotifyColleagues(Mediator.Messages.MasterMuteChanged);

            // Colleagues are called in the order they registered.
            Assert.Equal(new[] { "first 1", "second 1", "first 2" }, calls);
        }
    }
}
