/*
 * Produces commissioning data for visualization devices. For each device it writes or refreshes
 * two content files under the generator application, a client project XML built from the default
 * visualization profile and an embedded static-content zip. It then creates a small XML index file
 * that lists their URIs, and saves everything in one repository commit. GenerateDataAsync runs
 * this per device on a background task and skips all work when the current project has no
 * visualization content. Existing file containers are found by file name and their stored file
 * URIs are reused, so repeated runs update the same file models instead of adding new ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.CoreObjects;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Operations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Sollemex.VisuModule.Editor.Models
{
    public class VisuModuleCommissioningPlugin : ICommissioningPlugIn
    {
        /// <summary>
        /// Both names are looked up among the application's file containers and are also given to
        /// new containers, so a container created on one run is matched on the next.
        /// </summary>
        private const string StaticContentFileName = "quad-static-content.zip";
        private const string ClientProjectXmlFileName = "client_project.xml";

        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IVisualizationOutputService visualizationOutputService;
        private readonly IVisualizationEditorService visualizationEditorService;
        
        public VisuModuleCommissioningPlugin(
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider currentProjectProvider,
            IVisualizationOutputService visualizationOutputService, 
            IVisualizationEditorService visualizationEditorService)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.visualizationOutputService = visualizationOutputService;
            this.visualizationEditorService = visualizationEditorService;
        }

        public Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(IEnumerable<IDeviceModel> devices)
        {
            // Factory.StartNew runs the loop on a thread-pool thread; an exception from
            // GenerateData faults the returned task instead of being thrown to the caller
            // directly.
            return Task<IDictionary<IDeviceModel, GenerationResult>>.Factory.StartNew(() =>
            {
                var results = new Dictionary<IDeviceModel, GenerationResult>();
                // With no visualization content the dictionary stays empty, so no device gets a
                // result at all.
                if (!visualizationOutputService.HasVisualizationContent(GetCurrentProject()))
                {
                    return results;
                }

                foreach (var visuGroup in devices)
                {
                    GenerationResult result = GenerateData(visuGroup);
                    // Dictionary.Add throws if the same device appears twice in the sequence.
                    results.Add(visuGroup, result);
                }

                return results;
            });
        }

        private GenerationResult GenerateData(IDeviceModel visuDevice)
        {
            // Each device gets its own repository, disposed at the end, and all creates and
            // updates below are committed by the single SaveChanges call.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // First throws InvalidOperationException when the project's client settings hold
                // no application of generator type.
                var application = repository.GetCollection<ApplicationModel>(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(this.currentProjectProvider.GetCurrentProjectId().UriString, QualifiedName.VisuModule_ClientSettings)).First(x => x.Type == ApplicationType.VisuModuleGenerator);
                var devicesCollectionUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(application.Id.UriString, QualifiedName.VisuModule_ClientSettings_Devices);
                var filesCollectionUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(application.Id.UriString, QualifiedName.VisuModule_Files);

                var clientProjectXml = this.GetClientProjectXml();

                // An empty XML, as when no default profile exists, returns before any file is
                // touched, and the result carries null instead of a file list.
                if (string.IsNullOrEmpty(clientProjectXml))
                {
                    return new GenerationResult(null);
                }

                var fileContainer = repository.GetChildCollection<VisuFileContainer>(application, QualifiedName.VisuModule_Files);

                // The static content and client project files must be handled first because their
                // ids are written into the commissioning file created next.
                var staticContentFileId = this.ProcessStaticContent(repository, fileContainer, filesCollectionUri);
                var clientProjectXmlFileId = this.ProcessClientProjectXmlContent(repository, fileContainer, filesCollectionUri, clientProjectXml);
                var commissioningFileData = this.CreateCommissioningFileContent(clientProjectXmlFileId, staticContentFileId);
                var commissioningFileId = this.CreateCommissioningFileModel(repository, devicesCollectionUri, commissioningFileData);

                // The three file ids are flagged true and the application id false, in the order
                // client XML, static zip, commissioning file, application.
                var generationResult = new List<Tuple<Uri, bool>>
                {
                    new Tuple<Uri, bool>(clientProjectXmlFileId.Uri, true),
                    new Tuple<Uri, bool>(staticContentFileId.Uri, true),
                    new Tuple<Uri, bool>(commissioningFileId.Uri, true),
                    new Tuple<Uri, bool>(application.Id.Uri, false)
                };

                // The device's logical name becomes the localization argument of this save.
                repository.SaveChanges(
                    "VisuModuleCommissioningDataCreated",
                    false,
                    new LocalizationElement(visuDevice.LogicalName, false));
                return new GenerationResult(generationResult);
            }
        }

        private IIdObject ProcessStaticContent(IRepository repository, IEnumerable<VisuFileContainer> files, string rootFileContentUri)
        {
            IIdObject staticContentFile = null;

            // When no container has this file name, null is passed on and SaveStaticContent
            // creates a fresh container.
            VisuFileContainer staticContentContainer = files.FirstOrDefault(f => f.FileName == StaticContentFileName);
            staticContentFile = SaveStaticContent(repository, rootFileContentUri, staticContentContainer);

            return staticContentFile;
        }

        private IIdObject ProcessClientProjectXmlContent(IRepository repository, IEnumerable<VisuFileContainer> files, string rootFileContentUri, string data)
        {
            VisuFileContainer clientProjectContainer = files.FirstOrDefault(f => f.FileName == ClientProjectXmlFileName);

            return CreateClientProjectContent(repository, rootFileContentUri, data, clientProjectContainer);
        }

        /// <summary>
        /// The new id is allocated under parentUri, and FileVersion is stamped from the running
        /// assembly's version.
        /// </summary>
        private VisuFileContainer CreateFileContainer(string parentUri, string fileName)
        {
            return new VisuFileContainer(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(parentUri))
                {
                    FileName = fileName,
                    FileVersion = this.GetApplicationVersion().ToString()
                };
        }

        /// <summary>
        /// With ids a and b the text is &lt;root&gt; and a line break, then &lt;item
        /// type="ClientProjectXml"&gt;a&lt;/item&gt;&lt;item
        /// type="StaticContentZip"&gt;b&lt;/item&gt;&lt;/root&gt; and a line break. AppendFormat
        /// adds no newline, so both items share one line, and a null static id yields an empty
        /// item.
        /// </summary>
        private string CreateCommissioningFileContent(IIdObject clientProjectId, IIdObject staticContentId)
        {
            var sb = new StringBuilder();
            sb.AppendLine("<root>");

            // Contains the id of the commissioning content files
            sb.AppendFormat(@"<item type=""ClientProjectXml"">{0}</item>", clientProjectId.Uri);
            sb.AppendFormat("<item type=\"StaticContentZip\">{0}</item>", staticContentId != null ? staticContentId.Uri.ToString() : string.Empty);

            sb.AppendLine("</root>");

            return sb.ToString();
        }

        /// <summary>
        /// The index text is stored UTF-8 encoded as a new file model with a fresh id under the
        /// devices collection, so each run adds another commissioning file.
        /// </summary>
        private IIdObject CreateCommissioningFileModel(IRepository repository, string rootsUri, string data)
        {
            var result = new FileModel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(rootsUri));
            result.Data = Encoding.UTF8.GetBytes(data);
            repository.Create(result);

            return result.Id;
        }

        /// <summary>
        /// Returns the version of the assembly containing this code, which is written to each
        /// container's FileVersion.
        /// </summary>
        private Version GetApplicationVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        private IIdObject SaveStaticContent(IRepository repository, string rootsUri, VisuFileContainer parentContainer)
        {
            // An existing container keeps its id and FileUri, so GenerateStaticContentFileModel
            // reuses that URI as the file model id and Update overwrites the same file.
            var refContainer = parentContainer ?? this.CreateFileContainer(rootsUri, StaticContentFileName);
            var rootFileContentUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(refContainer.Id.UriString, QualifiedName.VisuModule_StaticContent);
            var data = this.GenerateStaticContentFileModel(rootFileContentUri, refContainer.FileUri);
            refContainer.FileVersion = this.GetApplicationVersion().ToString();

            // Only for a new container is FileUri set to the new file model's URI before both are
            // created, with the container created before its file.
            if (parentContainer != null)
            {
                repository.Update(data);
            }
            else
            {
                refContainer.FileUri = data.Id.Uri.ToString();
                repository.Create(refContainer);
                repository.Create(data);
            }

            return data.Id;
        }

        /// <summary>
        /// Same create-or-update pattern as SaveStaticContent, but the content is the supplied XML
        /// text.
        /// </summary>
        private IIdObject CreateClientProjectContent(IRepository repository, string rootsUri, string data, VisuFileContainer parentContainer)
        {
            var refContainer = parentContainer ?? this.CreateFileContainer(rootsUri, ClientProjectXmlFileName);
            var rootFileContentUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(refContainer.Id.UriString, QualifiedName.VisuModule_StaticContent);
            var fileModel = this.GenerateFileModel(rootFileContentUri, data, refContainer.FileUri);
            refContainer.FileVersion = this.GetApplicationVersion().ToString();

            if (parentContainer != null)
            {
                repository.Update(fileModel);
            }
            else
            {
                refContainer.FileUri = fileModel.Id.Uri.ToString();
                repository.Create(refContainer);
                repository.Create(fileModel);
            }

            return fileModel.Id;
        }

        private string GetClientProjectXml()
        {
            // Only a profile named exactly default profile is used; if several share that name,
            // the first one returned wins.
            VisuProfile profile = visualizationEditorService.GetProfiles().FirstOrDefault(profile1 => profile1.Name == "default profile");

            if (profile == null)
            {
                return string.Empty;
            }

            Preview.MenuItem rootMenu = visualizationEditorService.GetMenuItem(profile);

            // The root menu of that profile is turned into client project XML and rendered with
            // ToString.
            return visualizationOutputService.CreateClientProjectXml(rootMenu).ToString();
        }

        private IProjectModel GetCurrentProject()
        {
            return this.currentProjectProvider.GetCurrentOpenedProject();
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Done after resource accessing code so implicit dispose must be allowed.")]
        private FileModel GenerateFileModel(string rootsUri, string serializedData, string fileContentId = null)
        {
            FileModel result = null;
            // With fileContentId empty, the model gets a new id under rootsUri; with a stored
            // FileUri from an earlier run, that exact id is reused, so an update replaces the
            // previous content.
            result = string.IsNullOrEmpty(fileContentId) ? 
                      new FileModel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(rootsUri)) : 
                      new FileModel(new IdObject(fileContentId));
            result.Data = Encoding.UTF8.GetBytes(serializedData);

            return result;
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "Done after resource accessing code so implicit dispose must be allowed.")]
        private FileModel GenerateStaticContentFileModel(string rootsUri, string fileContentId = null)
        {
            FileModel result = string.IsNullOrEmpty(fileContentId) ? 
                               new FileModel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(rootsUri)) : 
                               new FileModel(new IdObject(fileContentId));

            // The zip is an embedded resource of this assembly; GetManifestResourceStream returns
            // null if no resource has that name.
            using (Stream stream = typeof(VisuModuleCommissioningPlugin).Assembly.GetManifestResourceStream(@"Sollemex.VisuModule.Editor.quad-static-content.zip"))
            {
                // The buffer is sized from the stream length, so the whole resource is copied into
                // memory as the file model's data.
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);

                result.Data = data;
            }
           
            return result;
        }

        
    }
}
