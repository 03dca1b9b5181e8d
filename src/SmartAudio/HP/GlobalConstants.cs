/*
 * Declares an empty class that has only a parameterless constructor.
 */
namespace SmartAudio.HP
{
    public class GlobalConstants
    {
        public GlobalConstants()
        { }
    }
}
