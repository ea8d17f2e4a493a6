/*
 * Adds an IsConfigured flag, Save and DeleteConfiguration to the settings it extends, with change
 * notification for bindings.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Security
{
	public interface ISdaPersistenceService : ISdaConfigurationSettings, INotifyPropertyChanged
	{
		bool IsConfigured { get; }
		void Save();
      void DeleteConfiguration();
	}
}
