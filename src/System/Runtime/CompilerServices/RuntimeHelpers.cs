/*
 * Copies the part of an array selected by a Range into a new array, and throws on a null array or
 * an out-of-range selection.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    internal static class RuntimeHelpers
    {
        public static T[] GetSubArray<T>(T[] array, Range range)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            (int offset, int length) = range.GetOffsetAndLength(array.Length);

            // Value types and arrays whose runtime type is exactly T[] get a plain T[]. Otherwise,
            // as with a string[] passed as object[], the copy is created with the array's real
            // element type.
            if (default(T) != null || typeof(T[]) == array.GetType())
            {
                if (length == 0)
                {
                    return Array.Empty<T>();
                }

                var dest = new T[length];
                Array.Copy(array!, offset, dest, 0, length);
                return dest;
            }
            else
            {
                var dest = (T[])Array.CreateInstance(array.GetType().GetElementType()!, length);
                Array.Copy(array!, offset, dest, 0, length);
                return dest;
            }
        }
    }
}
