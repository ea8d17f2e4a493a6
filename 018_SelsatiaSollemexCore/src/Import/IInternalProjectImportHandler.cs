namespace Selsatia.Sollemex.Core.Import
{
	using Contracts.Device;

	/// <summary>
	/// The import itself, without the workbench and port setup that <see cref="ProjectMetadataImportService"/> adds around it.
	/// </summary>
	internal interface IInternalProjectImportHandler : IProjectImportService
	{
	}
}
