namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    /// <inheritdoc />
    public class ContainedSlotModel : IContainedSlotModel
    {
        /// <inheritdoc />
        public string Id { get; internal set; }
    }
}
