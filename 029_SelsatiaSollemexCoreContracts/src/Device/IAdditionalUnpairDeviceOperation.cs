/*
 * Declares one operation applied to a sub device within a repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAdditionalUnpairDeviceOperation
   {
      void Execute(IRepository repository, ISubDeviceModel subDeviceModel);
   }
}
