using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Extra step during pairing, keyed by the device UID.
   /// </summary>
   public interface IAdditionalPairDeviceOperation
   {
      /// <summary>
      /// Returns weather the operation succeeds.
      /// </summary>
      /// <param name="repository"></param>
      /// <param name="uid"></param>
      /// <param name="subDeviceModel"></param>
      /// <returns></returns>
      Task<IDeviceOperationResult> Execute(IRepository repository, string uid, ISubDeviceModel subDeviceModel);
   }
}
