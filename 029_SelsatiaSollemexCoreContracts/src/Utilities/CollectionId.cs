using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Utilities
{
	/// <summary>
	/// The collections of exported project data that the import's upgrade steps match entries
	/// against (IEntry.CollectionMatches); the QualifiedName converter gives their stored names.
	/// </summary>
	public static class CollectionId
	{
		public const QualifiedName Project = QualifiedName.Projects;
		public const QualifiedName ProjectMetaData = QualifiedName.Projects;
		public const QualifiedName ProjectParts = QualifiedName.ProjectParts;
		public const QualifiedName ProjectSetting = QualifiedName.ProjectSettings;
		public const QualifiedName ApplicationSettings = QualifiedName.ApplicationSettings;
		public const QualifiedName SystemSetting = QualifiedName.SystemSettings;
		public const QualifiedName Devices = QualifiedName.Devices;
		public const QualifiedName SubDevices = QualifiedName.SubDevices;
		public const QualifiedName DeviceAssociations = QualifiedName.TypedElementsAndDevicesAssociation;
		public const QualifiedName ChannelView = QualifiedName.ChannelViews;
		public const QualifiedName Users = QualifiedName.Users;
		public const QualifiedName UserCredentials = QualifiedName.UserCredentials;

		/// <summary>The device packages a project holds (its package files, a file collection of the project).</summary>
		public const QualifiedName ProjectPackageCollection = QualifiedName.Files;
	}
}
