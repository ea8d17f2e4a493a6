/*
 * Builds new door communication settings models. Each one is bound to the given id object, marked
 * active, and takes the settings id as its entity name.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models.Factories
{
	public class DoorCommunicationSettingsModelFactory : IModuleSettingsModelFactory<IDoorCommunicationSettingsModel>
	{
		public IDoorCommunicationSettingsModel Create( IIdObject idObject, string settingsId )
		{
			return new DoorCommunicationSettingsModel( idObject )
			{
				IsActive = true,
				EntityName = settingsId,
			};
		}
	}
}
