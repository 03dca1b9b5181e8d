using CxHDAudioAPILib;
using SmartAudio.Core.Interfaces;

namespace SmartAudio.Core.Audio
{
    /// <summary>
    /// The client behind one page: the main window connects the page handler to the module whose
    /// UniqueID is paired with it.
    /// </summary>
    public class AudioFeatureClientModule
    {
        private IClientManager _clientManager;

        public AudioFeatureClientModule(string uniqueId, CxAudioFeatureFactoryBase audioFeatureFactory)
        {
            UniqueID = uniqueId;
            AudioFeatureFactory = audioFeatureFactory;
            _clientManager = audioFeatureFactory.ClientManager;
        }

        public string UniqueID { get; private set; }

        /// <summary>
        /// True for a module that stands for a whole page.
        /// </summary>
        public bool IsRootItem { get; protected set; }

        public CxAudioFeatureFactoryBase AudioFeatureFactory { get; private set; }

        public IClientManager ClientManager
        {
            get { return _clientManager; }
        }

        /// <summary>
        /// Registers the module with the client manager, where the main window finds it.
        /// </summary>
        public virtual bool Initialize()
        {
            if (!_clientManager.ClientModules.Contains(this))
            {
                _clientManager.ClientModules.Add(this);
            }
            return true;
        }

        /// <summary>
        /// Puts the module's settings back to their defaults; the base holds none.
        /// </summary>
        public virtual bool OnRestoreToDefaults(SmartAudioSettings smartAudioSettings)
        {
            return true;
        }
    }

    /// <summary>
    /// Builds the feature objects of one driver factory for the client modules.
    /// </summary>
    public class CxAudioFeatureFactoryBase
    {
        public CxAudioFeatureFactoryBase(string name, CxHDAudioFactory audioFactory, IModelTrace modelTrace, IClientManager clientManager)
        {
            AudioFactory = audioFactory;
            ClientManager = clientManager;
            if (modelTrace != null)
            {
                modelTrace.Trace(name, "Feature factory created for driver " + audioFactory.DriverVersion);
            }
        }

        public CxHDAudioFactory AudioFactory { get; private set; }

        public IClientManager ClientManager { get; private set; }
    }

    /// <summary>
    /// Properties of the speakers that the application keeps.
    /// </summary>
    public class SpeakerProperty
    {
    }
}
