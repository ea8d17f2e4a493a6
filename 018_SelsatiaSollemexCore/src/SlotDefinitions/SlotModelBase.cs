/*
 * Shared base for slot models, holding identity, naming, grouping and channel data that only this
 * assembly can set, plus an Enabled flag any caller may change.
 */
namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <inheritdoc />
    public abstract class SlotModelBase : NotifyBindableBase, ISlotModelBase
    {
        /// <inheritdoc />
        public string Id { get; internal set; }

        /// <inheritdoc />
        public bool Enabled
        {
            // Enabled is kept through the base class's Get and Set rather than an auto-property
            // backing field, unlike every other property here.
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public string Name { get; internal set; }

        /// <inheritdoc />
        public string ParameterKey { get; internal set; }

        /// <inheritdoc />
        public string Group { get; internal set; }

        /// <inheritdoc />
        public string GroupName { get; internal set; }

        /// <inheritdoc />
        public string SortId { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<ISlotChannelModel> SlotChannels { get; internal set; }
    }
}
