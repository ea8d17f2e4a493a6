/*
 * Observable per-system settings with a fixed SystemType and a settable IsActive flag;
 * IKnxSystemSettingsModel extends it.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface ISystemSettingsModel : IObservableServiceObject
    {
        SystemTypeEnum SystemType { get; }

        bool IsActive { get; set; }
    }
}
