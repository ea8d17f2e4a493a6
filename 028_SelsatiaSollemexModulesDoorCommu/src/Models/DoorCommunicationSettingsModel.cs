/*
 * Defines the door communication settings model. It adds no members of its own and only passes its
 * id object to the base module settings model.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Resources;
using Selsatia.Sollemex.Universal.BaseControls.Validation;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models
{
	public class DoorCommunicationSettingsModel : ModuleSettingsModel, IDoorCommunicationSettingsModel
	{
        public DoorCommunicationSettingsModel( IIdObject idObject ) : base( idObject )
		{
		}
		
	}
}
