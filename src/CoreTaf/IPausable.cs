/*
 * Pairs pause and unpause callbacks for objects that react to pausing.
 */
namespace CoreTaf
{
    public interface IPausable
    {
        void OnPause();

        void OnUnpause();
    }
}
