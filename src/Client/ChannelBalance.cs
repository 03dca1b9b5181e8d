using System.Collections.Generic;
using CxHDAudioAPILib;

namespace SmartAudio.General.Client
{
    /// <summary>
    /// Balance between the left and right channel of an endpoint, from 0 (left only) through 50
    /// (centred) to 100 (right only). The louder side stays at the master volume and the other
    /// side is lowered in proportion.
    /// </summary>
    public class ChannelBalance : IChannelBalance
    {
        #region Members
        private const double Centre = 50;
        private readonly List<ChannelInfo> _channels = new List<ChannelInfo>();
        private CxHDMasterVolumeControl _masterVolumeControl;
        #endregion

        #region Properties
        /// <summary>
        /// Takes the first two channels of the endpoint as its left and right channel.
        /// </summary>
        public CxHDAudioChannelEnumeratorClass AudioChannelEnumerator
        {
            set
            {
                _channels.Clear();
                if (value != null && value.Count > 1)
                {
                    _channels.Add(new ChannelInfo(value[0], ChannelType.LeftChannel));
                    _channels.Add(new ChannelInfo(value[1], ChannelType.RightChannel));
                }
            }
        }

        public CxHDMasterVolumeControl MasterVolumeControlClass
        {
            set { _masterVolumeControl = value; }
        }

        public double Minimum
        {
            get { return 0; }
        }

        public double Maximum
        {
            get { return 100; }
        }

        /// <summary>
        /// For example, left 80 and right 40 read 25; setting 75 with a master volume of 80 gives
        /// left 40 and right 80.
        /// </summary>
        public double Value
        {
            get
            {
                if (_channels.Count < 2)
                {
                    return Centre;
                }

                double left = _channels[0].Channel.Volume;
                double right = _channels[1].Channel.Volume;
                if (left == right)
                {
                    return Centre;
                }
                return left > right ? Centre * right / left : Maximum - Centre * left / right;
            }
            set
            {
                if (_channels.Count < 2 || _masterVolumeControl == null)
                {
                    return;
                }

                double master = _masterVolumeControl.Volume;
                _channels[0].Channel.Volume = value <= Centre ? master : master * (Maximum - value) / Centre;
                _channels[1].Channel.Volume = value >= Centre ? master : master * value / Centre;
            }
        }
        #endregion
    }
}
