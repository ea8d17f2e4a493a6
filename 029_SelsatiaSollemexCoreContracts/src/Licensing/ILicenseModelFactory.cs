/*
 * Creates a license model from a raw file or from a stream within a project, and reports the
 * result as ILicenseCreationResult.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System.IO;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    public interface ILicenseModelFactory
    {
        ILicenseCreationResult Create(IFileModel rawFile);        

        ILicenseCreationResult Create(IProjectModel project, Stream licenseStream);
    }
}
