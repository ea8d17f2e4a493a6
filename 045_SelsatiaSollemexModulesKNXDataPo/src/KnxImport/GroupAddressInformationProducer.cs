/*
 * Turns a group address read from a KNX project file into a group address information model, and
 * applies a later import of the same address to a model that already exists. Create builds a new,
 * unsaved model whose id lies in the group address information collection under the KNX system
 * settings. Update compares four fields and writes to the repository only when at least one of
 * them differs.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
	/// <summary>
	/// Transforms a knx xml format to an Sollemex applicable format
	/// </summary>
	public class GroupAddressInformationProducer : IGroupAddressInformationProducer
	{
        private readonly IRepository repository;
		private readonly string collectionUri;

		public GroupAddressInformationProducer(IRepository repository, IKnxSystemSettingsService knxSystemSettingsService)
		{
			// The collection URI is worked out once, from the settings id current at construction,
			// so every model this instance creates gets an id under that same collection.
			this.collectionUri = IdObject.GetChildCollectionUri(knxSystemSettingsService.SystemSettings.Id.UriString, QualifiedName.KnxGroupAddressInformations);
			this.repository = repository;
		}

		public IGroupAddressInformationModel Create(KnxProjGroupAddress knxProjGroupAddress)
		{
			// The new model is only returned, not stored; the caller must persist it.
			var groupAddressInformationModel = new GroupAddressInformationModel(IdObject.CreateNewId(this.collectionUri),
																				knxProjGroupAddress.Name,
																				knxProjGroupAddress.Address,
																				knxProjGroupAddress.ObjectSize,
																				knxProjGroupAddress.DatapointTypeRefId,
																				knxProjGroupAddress.Description);
			return groupAddressInformationModel;
		}

		public bool Update(IGroupAddressInformationModel existingGroupAddressInformation,
						  KnxProjGroupAddress newImportedKnxGroupAddress)
		{
			// Address is neither compared nor copied, so a changed address alone does not count as
			// a change here.
			if (existingGroupAddressInformation.EntityName != newImportedKnxGroupAddress.Name ||
                existingGroupAddressInformation.ObjectSize != newImportedKnxGroupAddress.ObjectSize ||
			    existingGroupAddressInformation.DataPointTypeId != newImportedKnxGroupAddress.DatapointTypeRefId ||
			    existingGroupAddressInformation.Description != newImportedKnxGroupAddress.Description)
			{
				// Once any field differs, all four are overwritten, so the model ends up matching
				// the imported entry exactly in these fields.
				existingGroupAddressInformation.EntityName = newImportedKnxGroupAddress.Name;
				existingGroupAddressInformation.ObjectSize = newImportedKnxGroupAddress.ObjectSize;
				existingGroupAddressInformation.DataPointTypeId = newImportedKnxGroupAddress.DatapointTypeRefId;
				existingGroupAddressInformation.Description = newImportedKnxGroupAddress.Description;
				// The repository is written only on a real change, and the true result tells the
				// caller that a write took place; false means nothing was touched.
				this.repository.Update(existingGroupAddressInformation);
				return true;
			}

			return false;
		}
	}
}
