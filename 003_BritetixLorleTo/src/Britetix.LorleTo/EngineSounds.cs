/*
 * Declares VXSounds, a class with only an empty constructor.
 */
namespace Britetix.LorleTo
{
    public class VXSounds
    {
        public VXSounds()
        {
        }
    }
}
