using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// Collection of specific app objects that can config 
    /// to receive up, down buttons to re-order them.
    /// </summary>
    public static class SortableAppItemsCollection
    {
        /// <summary>
        /// AssociatedTypes are needed to have Up, Down Buttons for
        /// viewing items.
        /// </summary>
        public static IEnumerable<QualifiedName> AssociatedTypes { get; } = new[] {
            DeviceFunctionTypeEnum.System
        };


        /// <summary>
        /// The functional change happens in the child, which can be ordered.
        /// </summary>
        public static IEnumerable<QualifiedName> ChildrenTypes { get; } = new[] {
            DeviceFunctionTypeEnum.Combined
        };
    }

}
