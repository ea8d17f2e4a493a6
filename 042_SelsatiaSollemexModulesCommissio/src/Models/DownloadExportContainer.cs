/*
 * Wraps one file inside a freshly created temporary directory and hands out streams on it. The
 * constructor asks the file service for the directory and a file path inside it, then creates the
 * file's parent directory if it is missing. Open, OpenRead and OpenWrite each check the disposed
 * flag first. Dispose sets that flag and asks the file service to delete the temporary directory.
 */
using System;
using System.IO;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
    public class DownloadExportContainer : IDownloadExportContainer
    {
        private bool disposed;
        private string tempDirectory;
        private readonly IFileService fileService;

        public DownloadExportContainer(IFileService fileService)
        {
            this.fileService = fileService;
            tempDirectory = fileService.CreateTempDirectory();
            FilePath = fileService.CreateTempFilePath(tempDirectory);
            CheckDirectoryExisting();
        }

        public string FilePath { get; private set; }

        public Stream Open()
        {
            CheckIfInstanceIsDisposed();

            return File.Open(FilePath, FileMode.Open);
        }

        public Stream OpenRead()
        {
            CheckIfInstanceIsDisposed();

            return File.OpenRead(FilePath);
        }

        public Stream OpenWrite()
        {
            CheckIfInstanceIsDisposed();

            // FileMode.Create truncates any content already in the file, so each OpenWrite starts
            // the container empty.
            return File.Open(FilePath, FileMode.Create, FileAccess.Write);
        }

        public void Dispose()
        {
            // The flag is set before the deletion, so even if deleting throws, later Open calls
            // raise ObjectDisposedException.
            disposed = true;
            DeleteContainerFile();
        }


        private void DeleteContainerFile()
        {
            fileService.DeleteDirectory(tempDirectory, true);
        }

        private void CheckDirectoryExisting()
        {
            var directoryName = Path.GetDirectoryName(FilePath);
            // GetDirectoryName returns null or empty for a root or a bare file name, and creation
            // is skipped then.
            if (!string.IsNullOrWhiteSpace(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        private void CheckIfInstanceIsDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Format("File {0} does not exist any more!", FilePath));
            }
        }
    }
}
