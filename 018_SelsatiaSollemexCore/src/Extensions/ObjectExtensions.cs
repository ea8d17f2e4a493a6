using System;

namespace Selsatia.Sollemex.Core.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Passes the value to the function and returns its result, so a conversion can follow a
        /// null-conditional access: element?.Let(Parse).
        /// </summary>
        public static TResult Let<T, TResult>(this T value, Func<T, TResult> function)
        {
            return function(value);
        }
    }
}
