using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    /// <summary>
    /// Helper class to get all file access objects
    /// </summary>
    public class DevicePackageFileRetriever : IDevicePackageFileRetriever
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DevicePackageFileRetriever));

        /// <summary>
        /// get all fileaccess objects
        /// </summary>
        /// <param name="directoryPath">directory path</param>
        /// <returns>enumerable of IFileAccess</returns>
        public IEnumerable<IFileAccess> Get(string directoryPath)
        {
            // The file list is built eagerly here, but the archives are opened lazily as the
            // result is enumerated.
            return this.Get(Directory.EnumerateFiles(directoryPath, @"*.zip").ToArray());
        }

        /// <summary>
        /// Get All file accesses for all provided file paths
        /// </summary>
        /// <param name="filePathCollection">any number of file paths for zip files that should be created into <see cref="MemoryArchiveFile"/>s</param>
        /// <returns>An enumerable of <see cref="IFileAccess"/>objects</returns>
        public IEnumerable<IFileAccess> Get(params string[] filePathCollection)
        {
            // Archives that failed to open come back as null and are dropped, so callers get only
            // usable archives.
            return filePathCollection.Select(this.CreateObvobexFolder).Where(result => result != null);
        }

        /// <summary>
        /// create the in-memory file access object
        /// </summary>
        /// <param name="filePath">zip file path</param>
        /// <returns>IFileAccess object</returns>
        public IFileAccess CreateInMemoryZipFile(string filePath)
        {
            return DotNet45Zip.OpenInMemoryStatic(filePath);
        }

        /// <summary>
        /// create the file access object, using obvobex zip helper only
        /// </summary>
        /// <param name="filePath">zip file path</param>
        /// <returns>IFileAccess object</returns>
        public IFileAccess CreateObvobexFolder(string filePath)
        {
            try
            {
                var memoryFileAccess = new MemoryArchiveFile(filePath, 
                    entry => entry.StartsWith("OBVOBEX/") && (entry.EndsWith(".xml") || entry.EndsWith(".zip")) ||
                             entry == "DevicePlugInDescription.xml");
                return memoryFileAccess;
            }
            catch (Exception e)
            {
                // Failures are logged at info level and return null, which the caller filters out.
                Log.InfoFormat("Failed to load zip file {0}. Exceptions: {1}", filePath, e.Message);
                return null;
            }
        }
    }
}
