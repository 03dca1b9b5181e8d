using System.Collections.Generic;
using CxHDAudioAPILib;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Client;

namespace SmartAudio.Core.Interfaces
{
    public interface IApplicationTitleBar
    {
    }

    public interface IMainWindow
    {
    }

    public interface IHandlerContainer<T>
    {
    }

    /// <summary>
    /// Receives trace lines about the audio model.
    /// </summary>
    public interface IModelTrace
    {
        void Trace(string source, string message);
    }

    /// <summary>
    /// What client modules and feature factories reach through the client manager.
    /// </summary>
    public interface IClientManager
    {
        SmartAudioConfiguration Configuration { get; }
        Mediator Mediator { get; }
        SmartAudioSettings Settings { get; }
        AudioJackEnumerator AudioJackEnumerator { get; }
        ApplicationControllerBase ApplicationController { get; }
        List<AudioFeatureClientModule> ClientModules { get; }
    }

    public interface IAudioEndPoint
    {
    }

    public interface IAudioJackInformation
    {
        bool IsJackRetaskable { get; }
    }

    public delegate void VolumeChangedHandler(double newValue, string context);

    public delegate void DeviceChangeHandler(string pwstrDeviceId, NewEndPointChange newState);

    public delegate void MuteChangeHandler();

    public delegate void VolumeChangeHandler();
}

namespace SmartAudio.Core
{
    /// <summary>
    /// Writes the model's trace lines to the log.
    /// </summary>
    public class ModelTrace : Interfaces.IModelTrace
    {
        public void Trace(string source, string message)
        {
            SmartAudioLog.Log(source, Severity.Diagnostics, message);
        }
    }
}
