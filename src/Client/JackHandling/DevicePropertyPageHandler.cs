/*
 * Declares two callback types: a parameterless internal one, and a public one taking a jack's
 * information and its plugin status.
 */
using CxHDAudioAPILib;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.JackHandling
{
    internal delegate void OnRefreshJacks();

    public delegate void JackStatusHandler(AudioJackInformationClient jackInfo, CxJackPluginStatus pluginStatus);
}
