/*
 * Two enum values that distinguish a left channel from a right one.
 */
namespace SmartAudio.General.Client
{
    public enum ChannelType
    {
        LeftChannel,
        RightChannel
    }
}
