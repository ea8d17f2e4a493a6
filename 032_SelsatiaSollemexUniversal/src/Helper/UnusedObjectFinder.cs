/*
 * Finds stack items whose key, chosen by a selector, matches no key in a used collection. First
 * returns the first such item, or the default when none is free. Count returns how many distinct
 * free keys there are. The shorter overloads use one selector for both sides, or the items
 * themselves as keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Universal.Helper
{
    public sealed class UnusedObjectFinder
    {
        public static TStack First<TStack, TUsed, TProperty>(
            IEnumerable<TStack> stack, Func<TStack, TProperty> stackProperty,
            IEnumerable<TUsed> used,   Func<TUsed, TProperty>  usedProperty)
        {
            // Both inputs are buffered into lists, so each can be enumerated more than once.
            var stackList = stack as IList<TStack> ?? stack.ToList();
            var usedList  = used as IList<TUsed> ?? used.ToList();
            Func<TStack, TProperty> selector = (
                (TStack p) => stackProperty(p)
                );
            var except = from p in stackList select selector(p);
            // Except also drops duplicate keys, so each free key appears once, in first-seen stack
            // order. Example: stack keys 1,2,2,3 with used key 1 give 2,3.
            IList<TProperty> availableList = (
                from p1 in except.Except(
                   from used1 in usedList
                   select usedProperty(used1)
                )
                select p1
            ).ToList();
            if (availableList.Any())
            {
                // Returns the first stack item whose key equals the first free key. Equals is
                // called on that key, so a null key throws here.
                return stackList.FirstOrDefault(
                    (TStack p) => availableList.First().Equals(
                        stackProperty(p)
                    )
                );
            }
            return default(TStack);
        }

        public static T First<T, TProperty>(IEnumerable<T> stack, IEnumerable<T> used, Func<T, TProperty> property)
        {
            return UnusedObjectFinder.First<T, T, TProperty>(stack, property, used, property);
        }

        public static T First<T>(IEnumerable<T> stack, IEnumerable<T> used)
        {
            // The identity selector makes each item its own key, compared with default equality.
            return UnusedObjectFinder.First<T, T>(stack, used, (T p) => p);
        }
        
        public static int Count<TStack, TUsed, TProperty>(
            IEnumerable<TStack> stack, Func<TStack, TProperty> stackProperty,
            IEnumerable<TUsed> used,   Func<TUsed, TProperty>  usedProperty)
        {
            var stackList = stack as IList<TStack> ?? stack.ToList();
            var usedList  = used as IList<TUsed> ?? used.ToList();
            Func<TStack, TProperty> selector = (
                (TStack p) => stackProperty(p)
            );
            var stackSelect = from p in stackList select selector(p);
            // This counts distinct free keys, not items: stack keys 2,2,3 with used key 3 give 1.
            return (
                from p1 in stackSelect.Except(
                    from used1 in usedList
                    select usedProperty(used1)
                )
                select p1
            ).Count();
        }

        public static int Count<T, TProperty>(IEnumerable<T> stack, IEnumerable<T> used, Func<T, TProperty> property)
        {
            return UnusedObjectFinder.Count<T, T, TProperty>(stack, property, used, property);
        }

        public static int Count<T>(IEnumerable<T> stack, IEnumerable<T> used)
        {
            return UnusedObjectFinder.Count<T, T>(stack, used, (T p) => p);
        }
    }
}
