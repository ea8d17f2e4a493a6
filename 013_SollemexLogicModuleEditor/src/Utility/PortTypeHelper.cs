/*
 * Infers a common port type from a set of port types, using only IsAssignableTo and BaseType.
 */
using System;
using System.Linq;
using Sollemex.LogicModule.Editor.Properties;
using LogicModule.ObjectModel.TypeSystem;

namespace Sollemex.LogicModule.Editor.Utility
{
    public static class PortTypeHelper
    {
        /// <summary>
        /// Starts from the most specialized type, then climbs BaseType while any input is unrelated
        /// to it in both directions. The flag is true when at least one climb happened. Example:
        /// with B derived from A, and C an unrelated sibling of A under base R, the start is B. C
        /// then forces the climb from B to A to R, and the result is (R, true).
        /// </summary>
        public static Tuple<IPortType, bool> GetMostSpecializedSharedType(IPortType[] portTypes)
        {
            if (portTypes == null)
            {
                throw new ArgumentNullException("portTypes");
            }

            if (!portTypes.Any())
            {
                throw new ArgumentException(Resources.EnumerableArgumentIsEmpty, "portTypes");
            }

            var inferredType = GetMostSpecializedType(portTypes);
            var differentPortType = portTypes.FirstOrDefault(x =>

                              !x.IsAssignableTo(inferredType) && !inferredType.IsAssignableTo(x));

            var isUsingDefaultPortType = differentPortType != null;
            while (differentPortType != null)
            {
                inferredType = inferredType.BaseType;
                differentPortType = portTypes.FirstOrDefault(x =>
                                                             !x.IsAssignableTo(inferredType) && !inferredType.IsAssignableTo(x));
            }

            return new Tuple<IPortType, bool>(inferredType, isUsingDefaultPortType);
        }

        /// <summary>
        /// Climbs from the first element until every input is assignable to it. Null or empty input
        /// returns null rather than throwing.
        /// </summary>
        public static IPortType GetMostGenericType(IPortType[] portTypes)
        {
            if (portTypes == null || !portTypes.Any())
            {
                return null;
            }

            var inferredType = portTypes.First();
            while (portTypes.Any(p => !p.IsAssignableTo(inferredType)))
            {
                inferredType = inferredType.BaseType;
            }

            return inferredType;
        }

        public static IPortType GetMostSpecializedType(IPortType[] portTypes)
        {
            if (portTypes == null)
            {
                throw new ArgumentNullException("portTypes");
            }

            if (!portTypes.Any())
            {
                throw new ArgumentException(Resources.EnumerableArgumentIsEmpty, "portTypes");
            }

            var inferredType = portTypes.First();
            // Replaces the pick with each element that is assignable to it, so [A, B] with B
            // derived from A yields B, while an unrelated element is skipped.
            foreach (var portType in portTypes)
            {
                if (portType.IsAssignableTo(inferredType))
                {
                    inferredType = portType;
                }
            }

            return inferredType;
        }
    }
}
