using System;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Order comparisons of two values of a comparable type, as range checks use them.
    /// </summary>
    public static class CompareHelper<T> where T : IComparable
    {
        public static bool LessThan(T left, T right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool GreaterThan(T left, T right)
        {
            return left.CompareTo(right) > 0;
        }
    }
}
