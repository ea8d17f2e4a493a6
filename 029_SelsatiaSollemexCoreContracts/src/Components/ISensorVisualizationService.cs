/*
 * Declares how view models tied to a sensor channel are listed, created and deleted. Each call
 * takes an optional repository that defaults to null when omitted. Creation also takes a slot
 * model, and deletion returns a sequence of strings.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
   public interface ISensorVisualizationService
   {
      IObservableCollection<IChannelviewModel> GetSensorVisualizations(IChannelModel sensorChannel, IRepository repository = null);

      IChannelviewModel CreateSensorVisualization(IChannelModel sensorChannel, ISlotModelBase slotModel, IRepository repository = null);

      IEnumerable<string> DeleteSensorVisualization(IChannelModel sensorChannel, IRepository repository = null);
   }
}
