/*
 * Writes a project to a zip stream or file through the data export service. Each export first asks
 * the commissioning plug-ins to generate data for every physical device in one repository and
 * saves it. It then requests the project's device and address child collections plus the project
 * itself. When requested, secrets are erased from the stream before it is copied to the target
 * file. Errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Export;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using IDataExportService = Selsatia.Sollemex.Core.Contracts.IDataExportService;

namespace Selsatia.Sollemex.Core.Export
{
	/// <summary>
	/// Provides functionality to export projects to files.
	/// </summary>
	internal class ProjectExportService : IProjectExportService
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectExportService));
		private readonly IDataExportService service;
		private readonly IDataModel dataModel;
		/// <summary>
		/// Wraps the raw Stream returned by the export service into the IStream the callers work
		/// with.
		/// </summary>
		private readonly Func<Stream, IStream> createStream;
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly ICommissioningPlugInComposite commissioningPlugInComposite;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IEraserServiceFactory eraserServiceFactory;

		public ProjectExportService(IDataExportService service, IDataModel dataModel, Func<Stream, IStream> createStream, IDevicesCollectionProvider devicesProvider, ICommissioningPlugInComposite commissioningPluginComposite, IRepositoryFactory repoFactory, IEraserServiceFactory eraserServiceFactory)
		{
			this.eraserServiceFactory = eraserServiceFactory;
			this.repositoryFactory = repoFactory;
			this.commissioningPlugInComposite = commissioningPluginComposite;
			this.devicesCollectionProvider = devicesProvider;
			this.createStream = createStream;
			this.service = service;
			this.dataModel = dataModel;
		}

		/// <summary>
		/// Exports the specified project.
		/// </summary>
		public async Task Export(ProjectExportParameter param)
		{
			// Passing false keeps passwords; the completion message is logged only if the export
			// did not throw.
			await ExportAsync(param.Project, param.FilePath, false).ConfigureAwait(false);
			Log.InfoFormat("Export project completed");
		}

		/// <summary>
		/// Exports the specified project.
		/// </summary>
		public async Task<IStream> ExportStreamAsync(IProjectModel project)
		{
			IEnumerable<Tuple<string, bool>> urls = GetExportUrls(project);
			try
			{
				// A failure here is logged here and again by ExportAsync before it reaches the
				// caller.
				Stream content = await service.ExportAsync(urls).ConfigureAwait(false);
				return createStream(content);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw;
			}
		}

		public Task ExportWithoutPasswordsAsync(IProjectModel project, string fileNameTarget)
		{
			return ExportAsync(project, fileNameTarget, true);
		}

		private async Task ExportAsync(IProjectModel project, string fileNameTarget, bool removePassword)
		{
			try
			{
				// Disposing the stream at the end of the using block releases it after the erase
				// and copy steps.
				using (IStream content = await ExportAndGenerateCommissioningPluginDataAsync(project).ConfigureAwait(false))
				{
					if (removePassword)
					{
						// Erasing happens in the stream before the copy, so the file never
						// receives the secrets.
						eraserServiceFactory.CreateEraserForSecretsOnly().Erase(content);
					}

					// Copy the stream to the target file.
					content.CopyToFile(fileNameTarget);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw;
			}
		}

		private async Task<IStream> ExportAndGenerateCommissioningPluginDataAsync(IProjectModel project)
		{
			using (IRepository repository = repositoryFactory.CreateRepository())
			{
				// ToList takes a snapshot of the devices before any plug-in generates data.
				foreach (IPhysicalDeviceModel device in devicesCollectionProvider.GetAllPhysicalDevices().ToList())
				{
					commissioningPlugInComposite.GenerateData(device, repository);
				}
				// Changes are saved, and the repository disposed, before the export request is
				// made.
				repository.SaveChanges();
			}
			return await ExportStreamAsync(project).ConfigureAwait(false);
		}

		private IEnumerable<Tuple<string, bool>> GetExportUrls(IProjectModel project)
		{
			// Child collection URLs are flagged true and the project URL alone false.
			List<Tuple<string, bool>> urls = dataModel.GetChildrenCollectionUrls(project.RestDataModel, project.Id.Uri, new[] { QualifiedName.DevicesOnProject, QualifiedName.AddressesOfProject })
				.Select(url => new Tuple<string, bool>(url.OriginalString, true))
				.ToList();

			// Add the project uri to the collection. This must be the last entry in the collection!
			urls.Add(new Tuple<string, bool>(project.Id.UriString, false));

			return urls;
		}
	}

	public class ProjectExportParameter
	{
		public IProjectModel Project { get; set; }
		public string FilePath { get; set; }
	}
}
