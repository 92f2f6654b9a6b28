/*
 * Requires only a Dispose method from a state context.
 */
namespace CoreTaf
{
    public interface IStateContext
    {
        void Dispose();
    }
}
