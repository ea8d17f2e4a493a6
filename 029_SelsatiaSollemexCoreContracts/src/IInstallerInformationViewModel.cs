/*
 * Exposes an installer information model through a get-only property.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IInstallerInformationViewModel
    {
        IInstallerInformationModel Model { get; }
    }
}
