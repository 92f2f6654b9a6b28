// Engine stand-in: number formatting shared by the UnityEngine value types, plain and headless.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Invariant-culture formatting that prints a value rounding to zero without a minus sign
    /// ("0.0", not "-0.0"), as Unity's runtime does.
    /// </summary>
    internal static class FloatFormat
    {
        public static string Format(float value, string format)
        {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 1 && s[0] == '-')
            {
                for (int i = 1; i < s.Length; i++)
                {
                    char ch = s[i];
                    if (ch != '0' && ch != '.')
                    {
                        return s;
                    }
                }
                return s.Substring(1);
            }
            return s;
        }
    }
}
