/*
 * Gives read access to entries of a package archive through an injected file-access object, which
 * the container owns and disposes once.
 */
using System.IO;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public class ZipFileContainer : IFileContainer
    {
        private readonly string devicePackagePath;

        private IFileAccess file;

        public ZipFileContainer(IFileAccess file, string devicePackagePath)
        {
            this.devicePackagePath = devicePackagePath;
            this.file = file;
        }

        public void Dispose()
        {
            // Dispose can be called repeatedly; after the first call the field is null and later
            // calls return at once.
            if (file == null) return;
            file.Dispose();
            file = null;
        }

        public Stream GetFile(string path)
        {
            // A missing entry raises FileNotFoundException naming both the entry and the package
            // path.
            if (!file.ContainsEntry(path))
            {
                throw new FileNotFoundException($"File '{path}' not found in container '{devicePackagePath}'");
            }

            return file[path].Open();
        }
    }
}
