/*
 * Adapts an equality predicate to IComparer. Compare gives 0 when the predicate holds and -1
 * otherwise, so it separates equal from unequal but imposes no order.
 */
using System;
using System.Collections;

namespace Selsatia.Sollemex.Universal.Helper.Comparer
{
    public class FuncComparer<T> : IComparer
    {
        private readonly Func<T, T, bool> comparerFunc;

        public FuncComparer(Func<T, T, bool> comparerFunc)
        {
            this.comparerFunc = comparerFunc;
        }

        public static IComparer Create<T>(Func<T, T, bool> comparerFunc)
        {
            return new FuncComparer<T>(comparerFunc);
        }

        public int Compare(object x, object y)
        {
            if (comparerFunc((T)x, (T)y)) return 0;
            return -1;
        }
    }
}
