namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    /// <inheritdoc />
    public class SlotChannelModel : ISlotChannelModel
    {
        /// <inheritdoc />
        public string Id { get; internal set; }

        /// <inheritdoc />
        public string ParameterValueName { get; internal set; }

        /// <inheritdoc />
        public bool Default { get; internal set; }

        /// <inheritdoc />
        public ISlotCreateFunctionModel CreateFunction { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<ISlotSupportedFunctionModel> SupportedFunctions { get; internal set; }
    }
}
