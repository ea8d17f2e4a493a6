/*
 * Manages which datapoint each datapoint view of a channel view is bound to. A view is linked
 * through one of three associations, for KNX, internal and device datapoints, and link lookups
 * check them in that order and use the first link found. Creating and deleting links goes through
 * a repository that each method opens and disposes itself. Each save records a change-log key
 * together with the datapoint name and the channel view name. Project-wide queries walk every
 * channel view under a project and pair each datapoint view with its channel view and room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IServiceObjectReadOnlyCollection = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection;

namespace Sollemex.VisuModule.Editor.Operations
{
   public class DatapointService : IDatapointService
   {
      private readonly IRepositoryFactory repositoryFactory;
      private readonly IObjectCacheFacade objectCacheFacade;
      private readonly IDataModelHierarchy dataModelHierarchy;
      private readonly IDataPointUrnService dataPointUrnService;

      public DatapointService(IRepositoryFactory repositoryFactory, IObjectCacheFacade objectCacheFacade, IDataModelHierarchy dataModelHierarchy, IDataPointUrnService dataPointUrnService)
      {
         this.repositoryFactory = repositoryFactory;
         this.objectCacheFacade = objectCacheFacade;
         this.dataModelHierarchy = dataModelHierarchy;
         this.dataPointUrnService = dataPointUrnService;
      }

      /// <summary>
      /// Returns the datapoint views under a channel view and subscribes each one to its three link
      /// collections. Linking or unlinking a datapoint later then raises AttachedDatapointChanged
      /// on that view.
      /// </summary>
      public IEnumerable<DatapointView> GetDatapointViews(ChannelView channelView)
      {
         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            List<DatapointView> datapointViews = repository.GetChildCollection<DatapointView>(channelView, QualifiedName.DatapointViews).ToList();
            foreach (DatapointView datapointView in datapointViews)
            {
               foreach (QualifiedName qualifiedName in new[] { QualifiedName.KnxDataPoints, QualifiedName.InternalDataPoints, QualifiedName.DeviceDataPoints })
               {
                  var dataModel = GetAssociation(datapointView, qualifiedName);
                  var links = objectCacheFacade.GetAssociationCollection<IServiceObject>(datapointView, qualifiedName);
                  datapointView.AttachDatapointChanged(links);
               }
            }
            return datapointViews;
         }
      }

      /// <summary>
      /// Binds a datapoint view to a datapoint once CanAssociate passes; otherwise it throws
      /// ArgumentException naming both URNs. Any existing link of the view is removed first, so the
      /// new link replaces it.
      /// </summary>
      public void Associate(DatapointView datapointView, IDataPointModel dataPointModel, string channelViewName)
      {
         if (!datapointView.CanAssociate(dataPointModel))
         {
            throw new ArgumentException(string.Format("cannot associate the datapoint view {0} with the datapoint model {1}", datapointView.DataPointTypeUrn, dataPointModel.Urn));
         }

         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            DeleteAssociation(datapointView, repository);
            // The address is the view's URI plus "/" plus the lowercased qualified name chosen by
            // the datapoint's kind. A model that is not KNX, internal or device makes
            // QualifiedNameForDatapoint throw here, after the old link was queued for deletion but
            // before anything is saved.
            var association = new Selsatia.Sollemex.Universal.Model.RestUri(datapointView.Id.Uri + "/" + QualifiedNameForDatapoint(dataPointModel).ToString().ToLower(), UriKind.RelativeOrAbsolute);
            repository.CreateAssociation(dataPointModel, association);
            // Deleting the old link and creating the new one are committed by this single save,
            // along with the datapoint name and "channel view name, datapoint name" for the log.
            repository.SaveChanges("ChangeLogChannelViewAssociateDatapoints",
                                   new LocalizationElement(dataPointModel.EntityName), new LocalizationElement(string.Format("{0} {1}", channelViewName, datapointView.DataPointName)));
         }
      }

      /// <summary>
      /// Removes the view's datapoint link and saves it with a delete log entry. If no datapoint is
      /// linked, nothing is deleted or saved.
      /// </summary>
      public void DeleteAssociation(DatapointView datapointView, string channelViewName)
      {
         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            IDataPointModel dataPoint = GetAssociatedDatapoint(datapointView);
            if (dataPoint != null)
            {
               DeleteAssociation(datapointView, repository);
               repository.SaveChanges("DeleteLogChannelViewAssociateDatapoints",
                                      new LocalizationElement(dataPoint.EntityName), new LocalizationElement(string.Format("{0} {1}", channelViewName, datapointView.DataPointName)));
            }
         }
      }

      /// <summary>
      /// Finds the view's link, then loads the datapoint at the link's other end by id. Returns
      /// null when the view has no link in any of the three associations.
      /// </summary>
      public IDataPointModel GetAssociatedDatapoint(DatapointView datapointView)
      {
         IAssociationLink link = GetAssociationLink(datapointView);
         if (link == null)
         {
            return null;
         }

         IIdObject associatedDatapointId = link.GetOtherAssociationId(datapointView.Id);
         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            return repository.GetById<IDataPointModel>(associatedDatapointId);
         }
      }

      /// <summary>
      /// True when every mandatory view in the project has a datapoint, and also when the project
      /// has no datapoint views at all. Any stops at the first mandatory view without a datapoint,
      /// which ends the lazy walk and disposes its repository.
      /// </summary>
      public bool AllMandatoryDatapointViewsAreAssociated(IServiceObject project)
      {
         return !GetAllDatapointViews(project).Select(datapointViewLocation => datapointViewLocation.DatapointView).Any(datapointView => datapointView.Mandatory && GetAssociatedDatapoint(datapointView) == null);
      }

      /// <summary>
      /// Queues deletion of the view's link in the caller's repository without saving, so the
      /// caller must call SaveChanges. Nothing is queued when no datapoint is linked.
      /// </summary>
      public void DeleteAssociation(IRepository repository, DatapointView datapointView)
      {
         IDataPointModel dataPointModel = GetAssociatedDatapoint(datapointView);
         if (dataPointModel != null)
         {
            DeleteAssociation(datapointView, repository);
         }
      }

      public string GetUrnOfDatapoint(IDataPointModel datapoint)
      {
         return dataPointUrnService.GetUrn(datapoint);
      }

      /// <summary>
      /// Lists each mandatory datapoint view in the project that has no datapoint, with its channel
      /// view and room. ToList runs the whole lazy walk before returning.
      /// </summary>
      public List<DatapointViewLocation> GetAllMandatoryDatapointsThatAreNotAssociated(IProjectModel project)
      {
         return GetAllDatapointViews(project).Where(datapointViewLocation => datapointViewLocation.DatapointView.Mandatory && GetAssociatedDatapoint(datapointViewLocation.DatapointView) == null).ToList();
      }

      /// <summary>
      /// Takes the datapoint's cached DatapointViews association collection, keeps only the
      /// DatapointView items, and returns them as a snapshot list.
      /// </summary>
      public IEnumerable<DatapointView> GetAllDatapointViewsAssociatedWith(IDataPointModel dataPoint)
      {
         var dataModel = dataModelHierarchy.GetAssociation(dataPoint.Id, QualifiedName.DatapointViews);
         var links = objectCacheFacade.GetAssociationCollection<IServiceObject>(dataPoint, QualifiedName.DatapointViews);
         return links.OfType<DatapointView>().ToList();
      }

      public IServiceObject GetModelById(IIdObject objectId)
      {
         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            return repository.GetById<IServiceObject>(objectId);
         }
      }

      /// <summary>
      /// The checks run KNX, then internal, then device, so a model implementing more than one of
      /// these interfaces gets the first name that matches. Any other type, and null, throws
      /// ArgumentException.
      /// </summary>
      private static QualifiedName QualifiedNameForDatapoint(IDataPointModel dataPointModel)
      {
         if (dataPointModel is IKnxDataPointModel)
         {
            return QualifiedName.KnxDataPoints;
         }
         if (dataPointModel is IInternalDataPointModel)
         {
            return QualifiedName.InternalDataPoints;
         }
         if (dataPointModel is IDeviceDataPointModel)
         {
            return QualifiedName.DeviceDataPoints;
         }

         throw new ArgumentException(string.Format("the datapoint type {0} is not supported", dataPointModel != null ? dataPointModel.ToString() : "null"));
      }

      /// <summary>
      /// Queues deletion of the first link found. Unlike the public overload, it does not load the
      /// datapoint first.
      /// </summary>
      private void DeleteAssociation(DatapointView datapointView, IRepository repository)
      {
         IAssociationLink link = GetAssociationLink(datapointView);
         if (link != null)
         {
            repository.DeleteAssociation(link.Id);
         }
      }

      /// <summary>
      /// For example, a view with no KNX link but with an internal link gets the internal link.
      /// Device links are checked only when both earlier lookups return null.
      /// </summary>
      private IAssociationLink GetAssociationLink(DatapointView datapointView)
      {
         return GetAssociationLink(datapointView, QualifiedName.KnxDataPoints)
                ?? GetAssociationLink(datapointView, QualifiedName.InternalDataPoints)
                ?? GetAssociationLink(datapointView, QualifiedName.DeviceDataPoints);
      }

      /// <summary>
      /// Returns null when the data model hierarchy defines no such association for this object.
      /// Otherwise it returns the first cached link that matches the association and the object's
      /// id, or null if there is none.
      /// </summary>
      private IAssociationLink GetAssociationLink(IServiceObject datapointView, QualifiedName qualifiedName)
      {
         var association = GetAssociation(datapointView, qualifiedName);
         if (association == null)
         {
            return null;
         }

         objectCacheFacade.GetAssociationCollection<IServiceObject>(datapointView, qualifiedName);
         List<IAssociationLink> links = objectCacheFacade.GetMatchingAssociationLinks(association, datapointView.Id).ToList();
         return links.FirstOrDefault();
      }

      private IUnidirectionalAtomAssociationLink GetAssociation(IServiceObject datapointView, QualifiedName qualifiedName)
      {
         return dataModelHierarchy.GetAssociation(datapointView.Id, qualifiedName);
      }

      /// <summary>
      /// This is an iterator, so nothing is read until the caller starts enumerating. The
      /// repository stays open until enumeration finishes or the enumerator is disposed.
      /// </summary>
      private IEnumerable<DatapointViewLocation> GetAllDatapointViews(IServiceObject project)
      {
         using (IRepository repository = repositoryFactory.CreateRepository())
         {
            var channelViews = repository.GetChildCollection<ChannelView>(project, QualifiedName.ChannelViews);
            foreach (ChannelView channelView in channelViews)
            {
               // The room id is the other end of the channel view's first
               // LocationsAndChannelViewsAssociation link, and every datapoint view of that
               // channel view shares it.
               IAssociationLink roomAssociation = GetAssociationLink(channelView, QualifiedName.LocationsAndChannelViewsAssociation);
               var datapointViews = repository.GetChildCollection<DatapointView>(channelView, QualifiedName.DatapointViews);
               foreach (var datapointView in datapointViews)
               {
                  yield return new DatapointViewLocation(datapointView, channelView, roomAssociation.GetOtherAssociationId(channelView.Id));
               }
            }
         }
      }

      /// <summary>
      /// An immutable record of one datapoint view, its channel view and its room id. Its default
      /// value holds null in all three fields.
      /// </summary>
      public struct DatapointViewLocation
      {
         private readonly DatapointView datapointView;
         private readonly ChannelView channelView;
         private readonly IIdObject roomId;

         public DatapointViewLocation(DatapointView datapointView, ChannelView channelView, IIdObject roomId)
         {
            this.datapointView = datapointView;
            this.channelView = channelView;
            this.roomId = roomId;
         }

         public DatapointView DatapointView
         {
            get
            {
               return datapointView;
            }
         }

         public ChannelView ChannelView
         {
            get
            {
               return channelView;
            }
         }

         public IIdObject RoomId
         {
            get
            {
               return roomId;
            }
         }
      }
   }
}
