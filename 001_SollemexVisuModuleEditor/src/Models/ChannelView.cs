using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Models
{
   /// <summary>
   /// A channel view of the current project: a named channel of a channel type (Urn) whose data
   /// point slots are DatapointView children.
   /// </summary>
   public class ChannelView : EntityModelBase, IChannelView, IEntityParserEnabled
   {
      public ChannelView(IIdObject id)
         : base(id)
      {
      }

      public string Urn { get; set; }

      public string ChannelName { get; set; }

      public EntityType EntityType { get { return EntityType.ChannelView; } }
   }
}
