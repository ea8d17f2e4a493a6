/*
 * Extends the configuration result contract with a settable, nullable integer component state.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    internal interface ISyriTroComponentState : IConfigurationResultV1
    {
        int? OriginalComponentState { get; set; }
    }
}
