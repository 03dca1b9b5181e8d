/*
 * A settable double Value, with read-only Minimum and Maximum bounds.
 */
namespace SmartAudio.General.Client
{
    public interface IChannelBalance
    {
        double Minimum { get; }
        double Maximum { get; }
        double Value { get; set; }
    }
}
