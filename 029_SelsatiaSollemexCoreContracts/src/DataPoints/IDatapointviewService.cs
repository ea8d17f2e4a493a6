/*
 * Declares operations that link data point view models to data points within a given repository.
 * One changes a single association without saving, and one changes a channel view's assignment
 * type and reassociates its data points. Another associates data points from a channel mapping,
 * using existing view models and a cross-device feature result, and the last restores assignment
 * type defaults.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDatapointviewService
   {
      void ChangeAssociatedDataPointWithoutSaving(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, IRepository repository);

      void ChangeAssignmentTypeAndAssociateDatapoints(IChannelviewModel channelviewModel, IChannelModel channelModel, ISlotSupportedFunctionModel createFunction, IRepository repository);

      void AssociateDatapoints(IChannelMappingModel channelMappingModel, IChannelModel channelModel, IEnumerable<IDatapointviewModel> existingDatapointviewModels, ICrossDeviceFeatureResult crossDeviceFeatureResult, IRepository repository);

      void RestoreAssignmentTypeDefaults(IChannelviewModel channelviewModel, IRepository repository);
   }
}
