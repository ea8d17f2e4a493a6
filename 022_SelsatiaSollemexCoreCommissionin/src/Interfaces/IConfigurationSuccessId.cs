/*
 * Holds a settable success configuration id, the same member that IConfigurationResultV1 declares.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationSuccessId
    {
        string SuccessConfigurationId { get; set; }
    }
}
