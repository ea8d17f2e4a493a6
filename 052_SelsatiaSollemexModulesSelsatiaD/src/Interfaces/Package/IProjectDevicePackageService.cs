/*
 * Contract for device packages kept as file models in a project, with every operation working
 * through a caller-supplied repository. Read lists the package files as an observable collection.
 * Packages can be deleted either by project and package or by file model alone. GetPackageFromFile
 * maps a file model back to its package.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package {
  public interface IProjectDevicePackageService {
    IObservableCollection<IFileModel> Read(IProjectModel project, IRepository repository);
    void AddPackage(IProjectModel project, IPackageDeviceModel package, IRepository repository);
      void DeletePackage(IProjectModel project, IPackageDeviceModel package, IRepository repository);
    void DeletePackage(IFileModel fileModel, IRepository repository);
    IPackageDeviceModel GetPackageFromFile(IFileModel file, IRepository repository);
  }
}
