/*
 * Extends the configuration settings with change notification, an IsConfigured flag, and calls to
 * save or delete the stored configuration.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    public interface ISdaPersistenceService : ISdaConfigurationSettings, INotifyPropertyChanged
    {
        bool IsConfigured { get; }

        void Save();
        void DeleteConfiguration();
    }
}
