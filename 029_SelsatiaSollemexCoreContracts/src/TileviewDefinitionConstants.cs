/*
 * Holds tile type names as string constants, grouped into scope tiles, settings, diagnostics and
 * end-user documentation tiles.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
	/// <summary>
	/// Being const, these values are copied into referring assemblies at compile time, so changing
	/// one takes effect there only after those assemblies are rebuilt.
	/// </summary>
	public class TileviewDefinitionConstants
	{
		/// <summary>
		/// A name passed to TileviewDefinition.GetSortindex is compared with ordinal,
		/// case-sensitive string equality against a Tile's Type attribute, so it must match the
		/// resource text exactly.
		/// </summary>
		public const string TileTypeAlarmSystemScope = "AlarmSystemScope";
		public const string TileTypeLogicScope = "LogicScope";
		public const string TileTypeFunctionalChannelsScope = "FunctionalChannelsScope";
		public const string TileTypeVisualizationScope = "VisualizationScope";
		public const string TileTypeBuildingStructure = "BuildingStructure";
		public const string TileTypeAlertSettings = "AlertSettings";
		public const string TileTypeGeneralSettings = "GeneralSettings";
		public const string TileTypeRemoteAlarm = "RemoteAlarm";
		public const string TileTypeIoConfiguration = "IoConfiguration";

		#region Settings

		public const string TileTypeUsers = "Users";
		public const string TileTypeDatapoints = "Datapoints";
		public const string TileTypeTrades = "Trades";
		public const string TileTypeTimers = "Timers";
		public const string TileTypeScenes = "Scenes";
		public const string TileTypeLogicEditor = "LogicEditor";
		public const string TileTypeRemoteAccess = "RemoteAccess";
		public const string TileTypeDocumentation = "Documentation";
		public const string TileTypeConfigureSecurityAreas = "ConfigureSecurityAreas";
		public const string TileTypeAlarmDiagnostics = "AlarmDiagnostics";
		public const string TileTypeLicense = "License";
		public const string TileTypeProjectSettings = "ProjectSettings";

		#endregion Settings

		#region Diagnostics

		public const string TileTypeSmartHomeApp = "SmartHomeApp";
		public const string TileTypeSyriTroDiagPage = "SyriTroDiagPage";

		#endregion Diagnostics

		#region End User Documentation

		public const string TileTypeEndUserDocumentation = "EndUserDocumentation";

		#endregion End User Documentation
	}
}
