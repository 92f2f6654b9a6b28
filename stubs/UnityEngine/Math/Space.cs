// Engine stand-in: Space of UnityEngine, plain and headless.

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
