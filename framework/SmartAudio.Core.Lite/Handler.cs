using System.Windows.Controls;

namespace SmartAudio.Core
{
    /// <summary>
    /// Base of every page and panel of the control panel. A handler is connected to the client
    /// object it shows; UniqueID names it, and FriendlyName is the name the command line uses.
    /// </summary>
    public class Handler : UserControl
    {
        #region ctor
        public Handler() : this(string.Empty)
        {
        }

        public Handler(string uniqueId)
        {
            UniqueID = uniqueId;
            DisplayName = uniqueId;
        }
        #endregion

        #region Properties
        public string UniqueID { get; private set; }

        public string FriendlyName
        {
            get { return UniqueID; }
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// The object this handler was connected to by the base Connect.
        /// </summary>
        public object AudioClient { get; private set; }
        #endregion

        #region Virtual methods
        public virtual bool Connect(object objectToConnect)
        {
            AudioClient = objectToConnect;
            return true;
        }

        public virtual bool Disconnect()
        {
            AudioClient = null;
            return true;
        }

        /// <summary>
        /// Re-reads what the handler shows; a handler that shows nothing live keeps this default.
        /// </summary>
        public virtual void Refresh()
        {
        }
        #endregion
    }
}
