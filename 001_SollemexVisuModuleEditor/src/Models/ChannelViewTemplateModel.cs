using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Sollemex.VisuModule.Editor.Models
{
   /// <summary>
   /// A channel type of the channel library: its name, its URN and the data point slots a new
   /// channel view of this type gets.
   /// </summary>
   public class ChannelViewTemplateModel : IChannelViewTemplateModel
   {
      public ChannelViewTemplateModel(string name, string urn, List<DatapointViewTemplateModel> datapoints)
      {
         Name = name;
         Urn = urn;
         Datapoints = datapoints;
      }

      public string Name { get; private set; }

      public string Urn { get; private set; }

      public List<DatapointViewTemplateModel> Datapoints { get; private set; }
   }
}
