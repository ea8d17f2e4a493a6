/*
 * Extends IConfigurationResult with a settable success configuration id string.
 */
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationResultV1 : IConfigurationResult
    {
        string SuccessConfigurationId { get; set; }
    }
}
