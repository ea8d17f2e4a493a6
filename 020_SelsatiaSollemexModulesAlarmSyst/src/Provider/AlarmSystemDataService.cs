/*
 * Reads and writes alarm configuration files and a JSON table of contents, both stored as child
 * collections of the project's alarm application in the repository. Every path starts at
 * GetAlarmApplicationModel, which looks the application up once and then reuses the cached
 * instance for the lifetime of the service. Config files live under the AlarmConfigFiles
 * collection and the table of contents under AlarmRoots. Table-of-contents entries point at config
 * files through a URL that is relative to the application URI. CreateConfigFileModel only builds a
 * model, so CreateConfigFile must be called to store it, while CreateTableOfContent both builds
 * and stores.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Universal.Json;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Model;
using System.Xml.Linq;


using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    internal class AlarmSystemDataService : IAlarmSystemDataService
    {
        private readonly IServiceObject project;
        private readonly IRepository repository;
        /// <summary>
        /// Set on the first call to GetAlarmApplicationModel and never cleared afterwards; if the
        /// lookup throws it stays null, so the next call tries again.
        /// </summary>
        private IApplicationModel applicationModel;

        public AlarmSystemDataService(IRepository repository, IServiceObject project)
        {
            this.repository = repository;
            this.project = project;
        }

        public void CreateConfigFile(FileModel fileModel)
        {
            repository.Create(fileModel);
        }

        /// <summary>
        /// This method makes no repository call; the model gets a new id in the AlarmConfigFiles
        /// collection and is stored only when passed to CreateConfigFile.
        /// </summary>
        public FileModel CreateConfigFileModel(XDocument as2ConfigDoc)
        {
            var fileModel = new FileModel(GetAs2ConfigFilesCollectionUri());
            fileModel.LoadDataFrom(as2ConfigDoc);
            return fileModel;
        }

        public FileModel CreateTableOfContent(TableOfContent tableOfContent)
        {
            var fileModel = new FileModel(GetTocCollectionUri());
            // Stored as UTF-8 JSON bytes, the same form GetTableOfContent reads back.
            fileModel.Data = Encoding.UTF8.GetBytes(new JsonParser<TableOfContent>().Serialize(tableOfContent));
            repository.Create(fileModel);
            return fileModel;
        }

        public IApplicationModel GetAlarmApplicationModel()
        {
            if (applicationModel == null)
            {
                applicationModel = ReadAlarmApplicationModel();
            }

            return applicationModel;
        }
        public FileModel GetAs2ConfigFile(TocEntry tocEntry)
        {
            IApplicationModel alarmApplication = GetAlarmApplicationModel();
            // The id is the application URI with the entry's relative config URL appended and must
            // equal a stored file's id; no match returns null rather than throwing.
            var fileId = new IdObject(alarmApplication.Id.Uri.Append(tocEntry.As2ConfigurationUrl).OriginalString);
            return repository.GetChildCollection<FileModel>(alarmApplication, QualifiedName.AlarmConfigFiles).FirstOrDefault(f => f.Id.Equals(fileId));
        }

        public TableOfContent GetTableOfContent()
        {
            IApplicationModel applicationModel = GetAlarmApplicationModel();
            var tocCollection = repository.GetChildCollection<FileModel>(applicationModel, QualifiedName.AlarmRoots);
            // An empty AlarmRoots collection yields null instead of an error, while more than one
            // file makes Single throw, so at most one table of contents may exist.
            if (tocCollection.Any())
            {
                using (StreamReader reader = new StreamReader(repository.GetFileStream(tocCollection.Single().Id.UriString)))
                {
                    return new JsonParser<TableOfContent>().Parse(reader.ReadToEnd());
                }
            }

            return null;
        }

        public void UpdateTableOfContent(TableOfContent tableOfContent)
        {
            // Throws when no table-of-contents file exists yet, so CreateTableOfContent must have
            // run first.
            FileModel tocModel = GetTableOfContentModel();
            tocModel.Data = Encoding.UTF8.GetBytes(new JsonParser<TableOfContent>().Serialize(tableOfContent));
            repository.Update(tocModel);
        }

        private IApplicationModel ReadAlarmApplicationModel()
        {
            // Only the first application of type Alarm in the project's Applications collection is
            // used; any further ones are ignored.
            IApplicationModel alarmApplication = repository.GetCollection<IApplicationModel>(IdObject.GetChildCollectionUri(project.Id.UriString, QualifiedName.Applications)).FirstOrDefault(x => x.Type == ApplicationType.Alarm);
            if (alarmApplication == null)
            {
                throw new Exception("No application document for alarm found");
            }

            return alarmApplication;
        }

        private IdObject GetAs2ConfigFilesCollectionUri()
        {
            return IdObject.CreateNewId(GetAlarmApplicationModel().Id.UriString, QualifiedName.AlarmConfigFiles);
        }

        private IdObject GetTocCollectionUri()
        {
            return IdObject.CreateNewId(GetAlarmApplicationModel().Id.UriString, QualifiedName.AlarmRoots);
        }

        private FileModel GetTableOfContentModel()
        {
            IApplicationModel applicationModel = GetAlarmApplicationModel();
            var tocCollection = repository.GetChildCollection<FileModel>(applicationModel, QualifiedName.AlarmRoots);
            if (tocCollection.Any())
            {
                return repository.GetById<FileModel>(tocCollection.Single().Id);
            }

            throw new Exception("No file on alarm roots collection");
        }
    }
}
