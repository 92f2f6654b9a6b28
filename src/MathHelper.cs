public static class MathHelper
{
    /// <summary>
    /// The smallest power of two that is at least value: 20 gives 32, 16 gives 16. Values below 2
    /// give 1.
    /// </summary>
    public static int CeilToPowerOfTwo(int value)
    {
        int power = 1;
        while (power < value)
        {
            power <<= 1;
        }
        return power;
    }
}
