using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a component merged slot element (the communication element to group other slots).
    /// </summary>
    public interface IPackageMergedSlotModel : IPackageSlotModelBase
    {
        /// <summary>
        /// Gets the default value of the parameter.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        string ParameterValueDefault { get; }

        /// <summary>
        /// Gets the contained slot elements.
        /// </summary>
        /// <value>
        /// The contained slots.
        /// </value>
        IEnumerable<IPackageContainedSlotModel> ContainedSlots { get; }
    }
}
