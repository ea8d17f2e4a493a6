/*
 * Exposes a system settings model together with a system type.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISystemSettingsService
    {
        ISystemSettingsModel SystemSettings { get; }
        SystemTypeEnum SystemType { get; }
    }
}
