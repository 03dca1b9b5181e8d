/*
 * Pairs a CxHDAudioChannel with a ChannelType value so that both can be passed around as one
 * object. The constructor stores both arguments as given. Each property reads or replaces its
 * field without any checks, so the channel may be null and either value can be swapped at any time
 * after construction.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CxHDAudioAPILib;
#endregion

namespace SmartAudio.General.Client
{
    public class ChannelInfo
    {
        #region Members
        private CxHDAudioChannel _channel;
        private ChannelType _channelType;
        #endregion

        #region Ctor
        public ChannelInfo(CxHDAudioChannel channel, ChannelType channelType)
        {
            _channel = channel;
            _channelType = channelType;
        }
        #endregion

        #region Properties
        public CxHDAudioChannel Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        public ChannelType ChannelType
        {
            get
            {
                return _channelType;
            }
            set
            {
                _channelType = value;
            }
        }
        #endregion
	}
}
