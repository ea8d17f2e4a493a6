/*
 * Collects one version entry per named package component, where each entry gives a name, a
 * System.Version and a PackageVersionTypeEnum type. Setters are public and any entry property may
 * be null, so readers must check an entry before using its version.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawVersionsModel
	{
		public EntryModel LogicEngine { get; set; }
		public EntryModel LogicNodeApi { get; set; }
		public EntryModel Gds { get; set; }
		public EntryModel GdsApi { get; set; }
		public EntryModel ConfigurationService { get; set; }
		public EntryModel FirmwareUpdateXmlRpc { get; set; }
		public EntryModel DevicePluginDescription { get; set; }
		public EntryModel ObvobexApplications { get; set; }
		public EntryModel ObvobexDevice { get; set; }
		public EntryModel ObvobexDefinitions { get; set; }
		public EntryModel ObvobexDeviceDefinition { get; set; }
		public EntryModel ObvobexAlarmComponents { get; set; }
		public EntryModel ObvobexFunctions { get; set; }
		public EntryModel ObvobexComponents { get; set; }
		public EntryModel ObvobexErrors { get; set; }
		public EntryModel CrossDeviceFeatures { get; set; }
		public EntryModel GdsDeviceChannelComponentsState { get; set; }
		public EntryModel ObvobexComponentsState { get; set; }
		public EntryModel DualTecMappings { get; set; }

		/// <summary>
		/// Version is a reference type and may stay null even when the entry exists. Type is a
		/// non-nullable enum, so an entry whose Type was never set reports the enum's default
		/// value.
		/// </summary>
		public class EntryModel
		{
			public string Name { get; set; }
			public Version Version { get; set; }
			public PackageVersionTypeEnum Type { get; set; }
		}
	}
}
