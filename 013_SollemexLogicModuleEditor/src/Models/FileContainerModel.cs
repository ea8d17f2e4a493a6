/*
 * Describes a file stored in the repository as a zip container and downloads it into a local
 * folder built from a prefix, FileName and FileVersion. Download turns FileUri into a repository
 * address using the model's own id, copies the stream to a temporary file, and extracts that zip
 * into the versioned folder.
 */
#region Using Directives

using System.IO;
using System.IO.Compression;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class FileContainerModel : ModelBase, IFileContainerModel
    {
        public FileContainerModel(IIdObject idObject) : base(idObject)
        {
        }

        public string FileName { get; set; }

        public string FileUri { get; set; }

        public string FileVersion { get; set; }

        public double FlashSize { get; set; }

        public string CreateFullPath(string prefixPath)
        {
            // For example, prefix C:\cache, FileName Foo and FileVersion 1.2 give
            // C:\cache\Foo\1.2; Path.Combine throws ArgumentNullException if any part is null.
            return Path.Combine(prefixPath, FileName, FileVersion);
        }

        public void Download(string targetDirectory, IRepository repository)
        {
            if (repository == null)
            {
                throw new System.ArgumentNullException(nameof(repository));
            }

            // Without a file name there is nothing to fetch, so the call returns silently.
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }

            var finalTargetDirectory = CreateFullPath(targetDirectory);
            // An existing target folder counts as already downloaded; a failed extraction removes
            // its partly extracted folder.
            if (Directory.Exists(finalTargetDirectory))
            {
                return;
            }

            var entityLink = EntityLink.FromRelativeUri(FileUri, string.Empty);
            // FileUri is read as a relative link and turned into an id object using this model's
            // Id URI and QualifiedName.Projects.
            var fileUri = entityLink.GetIdObject(Id.UriString, Selsatia.Sollemex.Universal.Types.QualifiedName.Projects).UriString;

            using (var imageStream = repository.GetFileStream(fileUri))
            {
                // The stream is written to a temporary file first because
                // ZipFile.ExtractToDirectory takes a file path.
                var tempFile = Path.GetTempFileName();

                using (var fileStream = File.Create(tempFile))
                {
                    imageStream.CopyTo(fileStream);
                }

                try
                {
                    // ExtractToDirectory creates the target folder and throws IOException if a
                    // file it would write already exists.
                    ZipFile.ExtractToDirectory(tempFile, finalTargetDirectory);
                }
                catch
                {
                    if (Directory.Exists(finalTargetDirectory))
                    {
                        Directory.Delete(finalTargetDirectory, true);
                    }

                    throw;
                }

                File.Delete(tempFile);
            }
        }
    }
}
