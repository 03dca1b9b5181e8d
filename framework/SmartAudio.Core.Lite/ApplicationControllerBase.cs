using SmartAudio.Core.Enums;

namespace SmartAudio.Core
{
    /// <summary>
    /// Controls the initialization of an application: the derived controller creates the
    /// application's objects in Initialize and describes its window.
    /// </summary>
    public class ApplicationControllerBase
    {
        #region Properties
        public virtual string ApplicationName { get; set; }

        public virtual string ApplicationTooltip
        {
            get { return ApplicationName; }
        }

        public virtual SmartAudioWindowStyle ApplicationWindowStyle
        {
            get { return SmartAudioWindowStyle.ApplicationAsTilePinnedBottom; }
        }

        public virtual bool IsSystemTrayOptionAvailable
        {
            get { return false; }
        }

        public virtual double DefaultWindowWidth
        {
            get { return 0; }
        }

        public virtual double DefaultWindowHeight
        {
            get { return 0; }
        }

        public virtual bool EnforceDemoMode
        {
            get { return false; }
        }

        public virtual bool AreTargetCallarioDevicesPresent
        {
            get { return false; }
        }

        public double CornerRadiusX { get; set; }

        public double CornerRadiusY { get; set; }

        public ClientManager ClientManager
        {
            get { return ClientManager.Instance; }
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Hands this controller to the client manager; the derived controller then creates its
        /// objects.
        /// </summary>
        public virtual void Initialize()
        {
            ClientManager.ApplicationController = this;
        }
        #endregion
    }
}
