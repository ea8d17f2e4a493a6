/*
 * Holds one datapoint slot of a channel view: its type and value-type URNs, its name and position,
 * and whether the slot must be filled. CanAssociate decides which datapoint models fit the slot.
 * AttachDatapointChanged ties the view to a link collection, so adding or removing a link shows up
 * as a property change named by the constant.
 */
using System;
using System.Collections.Specialized;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;

namespace Sollemex.VisuModule.Editor.Models
{
   public class DatapointView : EntityModelBase, IEntityParserEnabled
   {
      public const string AttachedDatapointChangedPropertyName = "AttachedDatapointChanged";

      public DatapointView(IIdObject id)
         : base(id)
      {
      }

      public int Index { get; set; }

      public string DataPointTypeUrn { get; set; }

      public string DataPointName { get; set; }

      public bool Mandatory { get; set; }

      public EntityType EntityType { get { return EntityType.DatapointView; } }

      public string ValueTypeUrn { get; set; }

      /// <summary>
      /// A model fits when its URN equals DataPointTypeUrn or its value type URN equals
      /// ValueTypeUrn. One match is enough.
      /// </summary>
      public bool CanAssociate(IDataPointModel dataPointModel)
      {
         return (dataPointModel.Urn == DataPointTypeUrn) || (dataPointModel.ValueTypeUrn == ValueTypeUrn);
      }

      public void AttachDatapointChanged(INotifyCollectionChanged links)
      {
         // Removing before adding means a second call on the same collection still leaves one
         // handler, not two.
         CollectionChangedEventManager.RemoveHandler(links, Update);
         CollectionChangedEventManager.AddHandler(links, Update);
      }

      void Update(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Replace, Move and Reset actions are ignored, so listeners hear only about links being
         // added or removed.
         if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
         {
            RaisePropertyChanged(AttachedDatapointChangedPropertyName);
         }
      }
   }
}
