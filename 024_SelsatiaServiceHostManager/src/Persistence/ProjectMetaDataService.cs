/*
 * Stores project metadata as XML files in one flat folder, one file per project id. The folder
 * path comes from configuration, with environment variables expanded once at construction. The
 * file name is the id plus the mgpa extension, so the get, delete and create-or-update methods all
 * address the same file for a given id, while GetProjects loads every file with that extension. A
 * missing folder gives an empty list and a missing file gives null, and debug logging runs only in
 * console mode.
 */
namespace Selsatia.Service.HostManager.Persistence
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using log4net;

    using BaseSystem;
    using BaseSystem.Helper;
    using Configuration;

    public class ProjectMetaDataService : IProjectMetaDataService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectMetaDataService));

        private static readonly string MetaDataFileExtension = "mgpa";

        private readonly IServiceManagerConfiguration serviceManagerConfiguration;

        private readonly string metadataRootPath;

        public ProjectMetaDataService(IServiceManagerConfiguration serviceManagerConfiguration)
        {
            this.serviceManagerConfiguration = serviceManagerConfiguration;
            this.metadataRootPath = Environment.ExpandEnvironmentVariables(this.serviceManagerConfiguration.MetadataRootPath);
        }

        public IEnumerable<XElement> GetProjects()
        {
            if (Directory.Exists(this.metadataRootPath))
            {
                // The query is lazy: files are listed and parsed only as the caller enumerates,
                // and a malformed file throws at that point. The extension check ignores case and
                // the leading dot, so a.MGPA matches and a.mgpa.bak does not.
                return Directory.EnumerateFiles(this.metadataRootPath, "*.*", SearchOption.TopDirectoryOnly)
                                .Where(s => MetaDataFileExtension == Path.GetExtension(s).TrimStart('.').ToLowerInvariant())
                                .Select(XElement.Load);
            }

            return new List<XElement>();
        }

        public XElement GetProject(string projectId)
        {
            var finalPath = Path.Combine(this.metadataRootPath, ToFileName(projectId));
            if (this.serviceManagerConfiguration.IsConsoleApplication)
            {
                Log.Debug($"Get Metadata: {finalPath}");
            }

            if (File.Exists(finalPath))
            {
                return XElement.Load(finalPath);
            }

            return null;
        }

        public void DeleteProject(string projectId)
        {
            // A failed File.Delete is logged and swallowed, so callers cannot tell whether the
            // file is gone.
            var finalPath = Path.Combine(this.metadataRootPath, ToFileName(projectId));

            if (File.Exists(finalPath))
            {
                try
                {
                    File.Delete(finalPath);

                    if (this.serviceManagerConfiguration.IsConsoleApplication)
                    {
                        Log.Debug($"Delete Metadata: {finalPath}");
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"File deletion failed for project: {finalPath}: {ex.Message}");
                }
            }
        }

        public string CreateOrUpdateProject(Stream projectStream)
        {
            var element = XElement.Load(projectStream);

            // If the EntityId element in the configuration namespace is absent, the cast yields
            // null and the file is named just .mgpa.
            var projectId = (string)element.Element(Definitions.ConfigurationXmlNamespace + "EntityId");

            // Save overwrites any existing file, which is what lets one method both create and
            // update.
            element.Save(Path.Combine(this.metadataRootPath, ToFileName(projectId)));

            if (this.serviceManagerConfiguration.IsConsoleApplication)
            {
                Log.Debug($"Create/Update Metadata: {Path.Combine(this.metadataRootPath, ToFileName(projectId))}");
            }

            return projectId;
        }

        private static string ToFileName(string entityId) => $"{entityId}.{MetaDataFileExtension}";
    }
}
