/*
 * An internal contract called when commissioning or configuration of a physical device finishes.
 * The commissioning call also receives the result, and the alias selects the IResult type from the
 * Commissioning namespace.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Contracts.UsageStatistics
{
   internal interface IUsageStatisticsTriggerService 
   {
      void TriggerFromCommissioningFinished(IResult commissioningResult, IPhysicalDeviceModel deviceModel);

      void TriggerFromConfigurationFinished(IPhysicalDeviceModel deviceModel);
   }
}
