/*
 * Gathers the version entries a package declares, with one property for each versioned part,
 * grouped by the contract regions they fulfil. Each value is an entry holding a System.Version and
 * a version type. The nested Entry class is the concrete entry type, and its text form is just the
 * version number.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageVersionsModel : IPackageVersionsModel
	{
		#region IPackageSollemexModel
		/// <summary>
		/// No constructor sets these, so any entry stays null until assembly code assigns it.
		/// </summary>
		public IPackageVersionEntryModel LogicEngine { get; internal set; }
		public IPackageVersionEntryModel LogicNodeApi { get; internal set; }
		public IPackageVersionEntryModel Gds { get; internal set; }
		public IPackageVersionEntryModel GdsApi { get; internal set; }
		public IPackageVersionEntryModel ConfigurationService { get; internal set; }
		#endregion

		#region IPackageServicesModel
		public IPackageVersionEntryModel FirmwareUpdateXmlRpc { get; internal set; }

		#endregion

		#region IPackageListVersionsModel
		public IPackageVersionEntryModel DevicePluginDescription { get; internal set; }

		public IPackageVersionEntryModel Applications { get; internal set; }
		#endregion

		#region IPackageDefinitionsModel
		public IPackageVersionEntryModel ObvobexDeviceDefinition { get; internal set; }
		public IPackageVersionEntryModel Definitions { get; internal set; }
		public IPackageVersionEntryModel DeviceDefinition { get; internal set; }
		public IPackageVersionEntryModel AlarmComponents { get; internal set; }
		public IPackageVersionEntryModel Functions { get; internal set; }
		public IPackageVersionEntryModel Components { get; internal set; }
		public IPackageVersionEntryModel Errors { get; internal set; }
		public IPackageVersionEntryModel GdsComponentsState { get; internal set; }
		public IPackageVersionEntryModel CrossDeviceFeatures { get; internal set; }
		public IPackageVersionEntryModel ChannelMappings { get; internal set; }
		public IPackageVersionEntryModel GdsDeviceChannelComponentsState { get; internal set; }
		public IPackageVersionEntryModel DualTecMappings { get; internal set; }
		#endregion

		public class Entry : IPackageVersionEntryModel
		{
			#region IPackageVersionEntryModel
			public System.Version Version { get; internal set; }
			public PackageVersionTypeEnum Type { get; internal set; }
			#endregion

			public override string ToString()
			{
				// string.Format renders a null Version as an empty string, so an entry without a
				// version prints as empty.
				return string.Format("{0}", Version);
			}
		}
	}
}
