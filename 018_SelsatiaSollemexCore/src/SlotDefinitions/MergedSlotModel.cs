namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <inheritdoc />
    public class MergedSlotModel : SlotModelBase, IMergedSlotModel
    {
        /// <inheritdoc />
        public string ParameterValueDefault { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<IContainedSlotModel> ContainedSlots { get; internal set; }
    }
}
