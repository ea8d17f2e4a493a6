/*
 * Turns a change-event XML document into event objects, choosing the type from each item's element
 * name and its Action child. Association items go to the two injected creators. Plain change items
 * become add, delete or update events, and reset items become reset events. Items are found at any
 * depth and returned grouped: association events first, then change events, then resets, each
 * group in document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.Exceptions;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeEventFactory : IServiceChangeEventFactory
  {
    private const string DeleteAction = "Delete";
    private const string CreateAction = "Create";
    private const string UpdateAction = "Update";
    private readonly ServiceChangeAddAssociationEventCreator serviceChangeAddAssociationEventCreator;
    /// <summary>
    /// The nested creator of the delete association event, which reads association items and parses
    /// their links.
    /// </summary>
    private readonly ServiceChangeDeleteAssociationEvent.ServiceChangeDeleteAssociationEventCreator serviceChangeDeleteAssociationEventCreator;

    public ServiceChangeEventFactory(ServiceChangeAddAssociationEventCreator serviceChangeAddAssociationEventCreator,
                                     ServiceChangeDeleteAssociationEvent.ServiceChangeDeleteAssociationEventCreator serviceChangeDeleteAssociationEventCreator)
    {
      this.serviceChangeDeleteAssociationEventCreator = serviceChangeDeleteAssociationEventCreator;
      this.serviceChangeAddAssociationEventCreator = serviceChangeAddAssociationEventCreator;
    }

    public IEnumerable<IServiceChangeEvent> Create(XElement element)
    {
      IList<IServiceChangeEvent> changeEvents = new List<IServiceChangeEvent>();
      foreach (XElement descendant in element.Descendants(XmlNamespace.Configuration + "AssociationChangeEventItem"))
        changeEvents.Add(CreateAssociationItem(descendant));
      foreach (XElement descendant in element.Descendants(XmlNamespace.Configuration + "ChangeEventItem"))
        changeEvents.Add(CreateActionEvent(descendant));
      foreach (XElement descendant in element.Descendants(XmlNamespace.Configuration + "CollectionResetChangeEventItem"))
        changeEvents.Add(new ServiceChangeCollectionResetEvent(descendant));
      // An item with an unknown Action throws, so the whole call fails and no partial list is
      // returned.
      return changeEvents;
    }

    public IEnumerable<IServiceChangeEvent> Create(string element)
    {
      // The string must be well-formed XML, or XElement.Parse throws.
      return Create(XElement.Parse(element));
    }

    private IServiceChangeEvent CreateActionEvent(XElement element)
    {
      // The explicit cast yields null when Action is missing, which falls through to the
      // exception.
      string str = (string)element.Element(XmlNamespace.Configuration + "Action");
      switch (str)
      {
        // Matching is case-sensitive, so an action of "create" is rejected.
        case CreateAction:
          return new ServiceChangeAddEvent(element);
        case DeleteAction:
          return new ServiceChangeDeleteEvent(element);
        case UpdateAction:
          return new ServiceChangeUpdateEvent(element);
        default:
          throw new ServiceChangeEventFactoryException(
            string.Format(CultureInfo.InvariantCulture, "Unable to create ServiceChangeEvent instance from {0}", element));
      }
    }

    private ServiceChangeAssociationEventBase CreateAssociationItem(XElement element)
    {
      // Association items support only Create and Delete; an Update action here also throws.
      string str = (string)element.Element(XmlNamespace.Configuration + "Action");
      switch (str)
      {
        case CreateAction:
          return serviceChangeAddAssociationEventCreator.Create(element);
        case DeleteAction:
          return serviceChangeDeleteAssociationEventCreator.Create(element);
        default:
          throw new ServiceChangeEventFactoryException(
            string.Format(CultureInfo.InvariantCulture, "Unabele to create ServiceChangeEvent instance from {0}", element));
      }
    }
  }
}
