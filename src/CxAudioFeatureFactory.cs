/*
 * Wraps the driver factory for the feature layer and adds mixer settings and a render client
 * factory to it. Both are built only when the application is not running standalone with the
 * driver in demo mode.
 */
using SmartAudio.Core.Audio.Endpoints;
using CxHDAudioAPILib;
using SmartAudio.Core;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Client.CnxtRender;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.General
{
	/// <summary>Initializes various feature classes providing abstraction for CAPI interactions</summary>
	public class CxAudioFeatureFactory: CxAudioFeatureFactoryBase
	{
        public CxAudioFeatureFactory(CxHDAudioFactory hdAudioFactory, IModelTrace modelTrace, IClientManager clientManager) : 
            base("AudioFeatureFactory", hdAudioFactory, modelTrace, clientManager)
		{
            // Both objects are skipped only when StandAlongMode and IsDemoMode are both true. For
            // example, standalone with real hardware still builds them. When they are skipped,
            // both properties stay null.
            if (!clientManager.Configuration.StandAlongMode || !hdAudioFactory.IsDemoMode)
            {
                MixerSettings = new MixerSettings(hdAudioFactory, clientManager);
                RenderClientFactory = new CnxtRenderClientFactory();
                // CreateObjects runs right after construction, with the same ClientManager the
                // base received.
                RenderClientFactory.CreateObjects(clientManager);
            }
		}

        public CnxtRenderClientFactory RenderClientFactory { get; set; }

        public MixerSettings MixerSettings { get; private set; }
    }
}
