/*
 * Copies property values by name from any object onto a target object, using reflection on the
 * runtime types of both.
 */
using System.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class ObjectExtension
    {
        public static T MapProperties<T>(this object source, T target)
        {
            foreach (var p in target.GetType().GetProperties())
            {
                // Names are matched with case-sensitive string equality, so "Id" does not map onto
                // "ID".
                var sourceEquivalent =
                    source.GetType().GetProperties().SingleOrDefault(me => me.Name.Equals(p.Name));

                var val = sourceEquivalent?.GetValue(source, null);

                //set value only if equivalent property exits within source
                if (sourceEquivalent != null)
                {
                    // The target property is looked up again by the source name, and the value is
                    // set as it is, with no conversion between types.
                    target.GetType().GetProperty(sourceEquivalent.Name).SetValue(target, val);
                }
            }

            return target;
        }

        public static bool IsNulll(this object value)
        {
            return value == null;
        }
    }
}
