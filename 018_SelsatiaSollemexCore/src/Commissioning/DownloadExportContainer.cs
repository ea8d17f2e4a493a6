/*
 * Provides a temporary file for a download or export inside its own new temp directory, created
 * through IFileService. Callers open streams on FilePath to write or read the content. Disposing
 * deletes the whole directory recursively, and any later Open call throws ObjectDisposedException.
 */
using System;
using System.IO;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class DownloadExportContainer : IDownloadExportContainer
    {
        private readonly string tempDirectory;
        private readonly IFileService fileService;
        private bool disposed;

        public DownloadExportContainer(IFileService fileService)
        {
            this.fileService = fileService;
            // The directory is created first so the file path can lie inside it.
            tempDirectory = this.fileService.CreateTempDirectory();
            FilePath = this.fileService.CreateTempFilePath(tempDirectory);
            // Ensures the parent folder of FilePath exists before any stream is opened; a blank
            // directory name skips the check.
            CheckDirectoryExisting();
        }

        public string FilePath { get; }

        public Stream Open()
        {
            CheckIfInstanceIsDisposed();
            return fileService.FileOpen(FilePath, FileMode.Open);
        }

        public Stream OpenRead()
        {
            CheckIfInstanceIsDisposed();
            return fileService.FileOpenRead(FilePath);
        }

        public Stream OpenWrite()
        {
            CheckIfInstanceIsDisposed();
            return fileService.FileOpen(FilePath, FileMode.Create, FileAccess.Write);
        }

        public void Dispose()
        {
            // The flag is set before deletion, so the instance refuses new streams even if
            // deleting fails. Streams opened earlier are not closed here.
            disposed = true;
            DeleteContainerFile();
        }

        private void DeleteContainerFile()
        {
            fileService.DeleteDirectory(tempDirectory, true);
        }

        private void CheckDirectoryExisting()
        {
            var folderName = fileService.PathGetDirectoryName(FilePath);

            if (!string.IsNullOrWhiteSpace(folderName) && !fileService.DirectoryExists(folderName))
            {
                fileService.DirectoryCreate(folderName);
            }
        }

        private void CheckIfInstanceIsDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"File {FilePath} does not exist any more!");
            }
        }
    }
}
