namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    /// <inheritdoc />
    public class SlotChannelParameterModel : ISlotChannelParameterModel
    {
        /// <inheritdoc />
        public string Set { get; internal set; }

        /// <inheritdoc />
        public string Id { get; internal set; }

        /// <inheritdoc />
        public string Value { get; internal set; }
    }
}
