/*
 * Holds the values of a device definition: descriptive strings, an optional minimum hardware
 * index, a minimum config version kept as a string, a long list of named Feature entries, and a
 * sequence of interaction hints. Unlike the other raw models here, every setter, including those
 * of the nested classes, is public, so any code can fill or change an instance.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	/// <summary>
	/// Raw model of ObvobexDeviceDefinition which represents the §deviceDefinition.obvobex file.
	/// </summary>
	public class RawObvobexDeviceDefinitionModel
	{
		public string Name { get; set; }
		public string ReleaseNote { get; set; }
		public string Description { get; set; }
		public string OrderNumber { get; set; }
		/// <summary>
		/// Nullable, so null stays distinct from an index of 0, and callers must check for a value
		/// before comparing against a hardware index.
		/// </summary>
		public int? MinimumHardwareIndex { get; set; }
		public string ObvobexConfigMinVersion { get; set; }

		//Features
		public Feature ProjectDataHost { get; set; }
		public Feature ProjectDataReset { get; set; }
		public Feature ProjectSafe { get; set; }
		public Feature FactoryReset { get; set; }
		public Feature ConfigurationReset { get; set; }
		public Feature DataHost { get; set; }
		public Feature DataReset { get; set; }
		public Feature KnxDataPointsCanPersistValue { get; set; }
		public Feature VarDataPointsCanPersistValue { get; set; }
		public Feature DeviceIntercomIsSupported { get; set; }
		public Feature ReadForeignBusConfiguration { get; set; }
		public Feature VisuForAll { get; set; }
		public Feature HideAppDataReset { get; set; }
		public Feature AppDataResetOnDownload { get; set; }
		public Feature DeviceDataPointKnxIntegration { get; set; }
		public Feature SetDateTimeOnCommissioning { get; set; }
		public Feature AlarmGsmModuleSupport { get; set; }
		public Feature LicenseSupport { get; set; }
		public Feature SkipDownloadProject { get; set; }
		public Feature DownloadDeviceSettings { get; set; }
		public Feature NoVisuHost { get; set; }
		public Feature RandomTimerSupport { get; set; }
		public Feature LicensableFunctionsQuantitySupport { get; set; }
		public Feature LicensableDatapointsQuantitySupport { get; set; }
		public Feature ProfileTemperatureSupport { get; set; }
		public Feature SyriTro { get; set; }
		public Feature SyriTroOnly { get; set; }
		public Feature MergeAfterCommissioning { get; set; }
		public Feature AutoBackupAfterCommissioning { get; set; }
		public Feature SkipNeedlessMerge { get; set; }
		public Feature FeatureMaster { get; set; }
		public Feature UsageStatisticsForwarding { get; set; }

		//Device interaction hints
		public IEnumerable<DeviceInteractionHint> DeviceInteractionHints { get; set; }


		/// <summary>
		/// Each feature has three independent parts: a nullable available flag, a nullable secure
		/// flag and a free string value. Because a null flag is not the same as false, each
		/// consumer has to decide how to treat a flag that was never set.
		/// </summary>
		public class Feature
		{
			public bool? Available { get; set; }
			public bool? Secure { get; set; }
			public string Value { get; set; }
		}

		/// <summary>
		/// Holds the same Available and Value pair as Feature, plus a Name and a Title. This lets
		/// hints be kept as one sequence instead of one property per hint.
		/// </summary>
		public class DeviceInteractionHint
		{
			public string Name { get; set; }
			public bool? Available { get; set; }
			public string Title { get; set; }
			public string Value { get; set; }
		}
	}
}
