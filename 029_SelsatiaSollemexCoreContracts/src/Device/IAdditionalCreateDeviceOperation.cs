/*
 * Declares an extra device operation with a check on a sub device, optionally against a repository
 * of new items. Its two execute overloads take the repository, device and sub device, and one of
 * them also takes a project.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAdditionalCreateDeviceOperation
   {
      bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null);

      void Execute(IRepository repository, IPhysicalDeviceModel deviceModel,
         ISubDeviceModel subDeviceModel);

      void Execute(IRepository repository, IPhysicalDeviceModel deviceModel,
         ISubDeviceModel subDeviceModel, IProjectModel projectModel);
   }
}
