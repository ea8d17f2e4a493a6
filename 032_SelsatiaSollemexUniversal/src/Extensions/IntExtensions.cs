/*
 * Range checks on ints. IsBetween excludes both bounds and IsInRange includes them.
 */
namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class IntExtensions
    {
        public static bool IsBetween(this int num, int lower, int upper)
        {
            // IsBetween(5, 1, 5) is false because the upper bound is excluded.
            return lower < num && num < upper;
        }

        public static bool IsInRange(this int num, int lower, int upper)
        {
            // IsInRange(5, 1, 5) is true because both bounds count.
            return lower <= num && num <= upper;
        }
    }
}
