using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotChannelModel
   {
      /// <summary>
      /// Unique identifier of the channel. Can be used for referencing the channel (e.g. ISlotHost.CreateSlotWithChannel(...)).
      /// </summary>
      string          Id { get; }
      /// <summary>
      /// Value of the parameter to determine which channel should be created (e.g. used as choice in a parameter choice parameter).
      /// </summary>
      string          ParameterValueName { get; }
      /// <summary>
      /// Determines if the channel is the default channel.
      /// </summary>
      bool            Default { get; }
      /// <summary>
      /// Describes how the visualization function should be created.
      /// </summary>
      ISlotCreateFunctionModel CreateFunction { get; }
      /// <summary>
      /// Describes the various supported functions of the channel which are available in the visualization.
      /// </summary>
      IEnumerable<ISlotSupportedFunctionModel> SupportedFunctions { get; }
   }
}
