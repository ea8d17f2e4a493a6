/*
 * Names views and regions by string, using three const fields and a set of static read-only
 * properties that each return a fixed literal.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
	/// <summary>
	/// Const values are compiled into the code that uses them, while the property values are read
	/// at run time, so editing a property's literal takes effect without rebuilding referring
	/// assemblies.
	/// </summary>
	public class ViewNames
	{
		#region Static Names

		public const string Assistant = "AssistantContainerView";
		public const string OpenedProject = "OpenedProject";
		public const string ProjectMasterData = "ProjectMasterData";

		#endregion Static Names

		#region Dynamic names

		/// <summary>
		/// These properties return the same literal on every call, but because they are not const
		/// they cannot be used in attribute arguments or switch case labels.
		/// </summary>
		public static string DataPointContainerView => "DataPointContainerView";

		public static string ParameterHostSidebarView => "ParameterHostSidebarView";

		public static string BuildingZoomView => "BuildingZoomView";

		public static string ChannelRefSidebarView => "ChannelRefSidebarView";

		public static string ComponentSideBarView => "ComponentSideBarView";

		public static string FunctionSideBarView => "FunctionSideBarView";

		public static string SyriTroComponentSidebarView => "SyriTroComponentSidebarView";

		public static string SyriTroDeviceSideBarView => "SyriTroDeviceSideBarView";

		public static string ConnectionContainerWindow => "ConnectionContainerWindow";

		public static string KnxContainer => "KnxContainer";

		public static string UserProjects => "UserProjects";

		public static string RemoteAccessView => "RemoteAccessView";

		public static string OpenRemoteProject => "OpenRemoteProject";

		public static string UndoHistoryControl => "UndoHistoryControl";

		public static string UndoRedoButtonControl => "UndoRedoButtonControl";

		public static string LicenseManagerView => "LicenseManagerView";

		public static string UserAdministrationView => "UserAdministrationView";

		public static string UserListView => "UserListView";

		public static string UserPasswordEnterDialog => "UserPasswordEnterDialog";

		public static string QuickNavigationControl => "QuickNavigationControl";

		public static string AlarmSystemContainer => "AlarmSystemContainer";

		public static string RemoteAlarmListView => "RemoteAlarmListView";

		public static string IoConfigListView => "IoConfigListView";

		public static string AlertSettingsView => "AlertSettingsView";

		public static string ConfigureSecurityView => "ConfigureSecurityView";

		public static string GeneralSettingsView => "GeneralSettingsView";

		/// <summary>
		/// This literal equals TileviewDefinitionConstants.TileTypeAlarmDiagnostics, but the two
		/// are separate constants, and changing one does not change the other.
		/// </summary>
		public static string AlarmDiagnostics => "AlarmDiagnostics";

		public static string FunctionalChannelContainerView => "FunctionalChannelContainerView";

		public static string LogicEditorContainer => "LogicEditorContainer";

		#endregion Dynamic names
	}
}
