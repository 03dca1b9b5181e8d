/*
 * These tests check start-up through ApplicationController.Initialize, which fills the shared
 * ClientManager with the audio factory and the page clients. They also check how the command line
 * chooses which page to show. The assembly attribute below turns off parallel runs because tests
 * across these classes share ClientManager.Instance.
 */
using System.Linq;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.General.Client.MiscPage;
using SmartAudio.General.Client.VoipPage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartAudio.General.Tests
{
    public class StartTests
    {
        [Fact]
        public void InitializeHandsTheDriverAndTheMicrophoneToThePages()
        {
            new ApplicationController().Initialize();

            CxHDAudioFactory factory = ClientManager.Instance.AudioFactory;
            Assert.NotNull(factory);
            CxHDAudioEndPoint microphone = factory.EndPoints.Single(e => e.FriendlyName.StartsWith("Microphone"));
            // Last picks the most recently added page client, since ClientModules can still hold
            // entries from earlier initializations in the same run.
            Assert.Same(microphone, ClientManager.Instance.ClientModules.OfType<VoipPageClient>().Last().MICAudioEndPoint);
            Assert.Same(microphone, ClientManager.Instance.ClientModules.OfType<MiscPageClient>().Last().MICAudioEndPoint);
        }

        [Fact]
        public void HeadphoneStatusChangeIsBroadcast()
        {
            new ApplicationController().Initialize();
            int broadcasts = 0;
            ClientManager.Instance.Mediator.Register(Mediator.Messages.HeadphoneStatusChanged, param => broadcasts++);

            // One unplug on the first jack yields exactly one HeadphoneStatusChanged message.
            ClientManager.Instance.AudioFactory.Jacks[0].PluginStatus = CxJackPluginStatus.CxJackUnplugged;

            Assert.Equal(1, broadcasts);
        }

        [Fact]
        public void ShowPageIsTakenFromTheCommandLine()
        {
            CommandLine commandLine = new CommandLine();
            Assert.Equal(string.Empty, commandLine.ShowPage);

            // The unknown switch is skipped, and the quoted /showpage value resolves to the
            // VoipPage handler name.
            commandLine.Parse(new[] { "/other", "/showpage:\"Voip Page\"" });

            Assert.Equal(AvailableHandlers.VoipPage, commandLine.ShowPage);
        }
    }
}
