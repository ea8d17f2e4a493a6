/*
 * Describes a timer channel model by combining channel, connector, generic parameter, parameter
 * set, visualization and slot contracts, and adds a settable timer configuration.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
   public interface ITimerModel : IChannelModel, IChannelConnectorConnectable, IGenericParameterHostModel, IParameterSetsHostModel, IVisualizationElementHostModel, ISlotRelatedModel
   {
      ITimerConfiguration TimerConfiguration { get; set; }
   }
}
