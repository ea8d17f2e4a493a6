/*
 * Describes a stored file by name, URI, version and a flash size held as a double. Callers can
 * build a full path under a prefix or download the file into a directory through a repository.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;

    public interface IFileContainerModel
    {
        string FileName { get; set; }

        string FileUri { get; set; }

        string FileVersion { get; set; }

        double FlashSize { get; set; }

        string CreateFullPath(string prefixPath);

        void Download(string targetDirectory, IRepository repository);
    }
}
