/*
 * Fills arrays with one value: InitializeArray allocates and fills a new array, and
 * ReinitializeArray overwrites an existing one in place.
 */
namespace Utility.Helpers {
    public static class ArrayHelper
    {
        public static T[] InitializeArray<T>(int length, T default_value)
        {
            var array = new T[length];
            // For reference types, every slot holds the same reference, not a copy.
            for (int i = 0; i < length; i++) {
                array[i] = default_value;
            }

            return array;
        }

        public static void ReinitializeArray<T>(T[] array, T default_value)
        {
            for (int i = 0; i < array.Length; i++) {
                array[i] = default_value;
            }
        }
    }
}
