namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    /// <inheritdoc />
    public class SlotCreateFunctionModel : SlotSupportedFunctionModel, ISlotCreateFunctionModel
    {
        /// <inheritdoc />
        public string OverChannelId { get; internal set; }
    }
}
