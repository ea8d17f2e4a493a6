/*
 * Carries the icon-hosting model that the change-icon popup edits.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;

    internal class ChangeIconContext : IChangeIconContext
    {
        /// <inheritdoc />
        public IVisualizationElementHostModel Model { get; set; }
    }
}
