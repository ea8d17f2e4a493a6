/*
 * Builds the XML change events that announce the creation, update or deletion of a project. The
 * three public methods produce the same ChangesEvent shape, holding one ChangeEventItem in the
 * configuration namespace, and differ only in the Action value. The collection is always
 * ":projects" and the Etag is always "unsupported".
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Event.Args;
using log4net;
using Selsatia.BaseSystem.Helper;
using static Selsatia.Service.Configuration.Definitions;

namespace Selsatia.Service.HostManager
{
	public class EventFactory : IEventFactory
	{
		/// <summary>
		/// For projectId "42" the item has Uri "projects/$42" and EntityId "42". A null id gives
		/// Uri "projects/$", because string concatenation treats null as empty, and an empty
		/// EntityId through the ?? fallback. EventId is a fresh Guid on every call, so two events
		/// for the same project get different ids.
		/// </summary>
		public XElement CreateCreateResponseXml(string projectId)
		{
			XNamespace ns = ConfigurationXmlNamespace;

			// The attribute timestamp and the Changed element read the clock separately, so the
			// two values can differ slightly.
			return new XElement(ns + "ChangesEvent",
				new XAttribute("recenttimestamp", DateTime.Now.ToUniversalTime()),
				new XAttribute("source", "NotSet"),
				new XElement(ns + "ChangeEventItem",
					new XElement(ns + "Uri", "projects/$" + projectId),
					new XElement(ns + "CollectionId", ":projects"),
					new XElement(ns + "Changed", GetNow() ?? ""),
					new XElement(ns + "EventId", $"{Guid.NewGuid()}"),
					new XElement(ns + "EntityId", projectId ?? ""),
					new XElement(ns + "Action", $"{ChangeAction.Create}"),
					new XElement(ns + "Etag", "unsupported")
				)
			);
		}

		public XElement CreateUpdateResponseXml(string projectId)
		{
			XNamespace ns = ConfigurationXmlNamespace;

			return new XElement(ns + "ChangesEvent",
				new XAttribute("recenttimestamp", DateTime.Now.ToUniversalTime()),
				new XAttribute("source", "NotSet"),
				new XElement(ns + "ChangeEventItem",
					new XElement(ns + "Uri", "projects/$" + projectId),
					new XElement(ns + "CollectionId", ":projects"),
					new XElement(ns + "Changed", GetNow() ?? ""),
					new XElement(ns + "EventId", $"{Guid.NewGuid()}"),
					new XElement(ns + "EntityId", projectId ?? ""),
					new XElement(ns + "Action", $"{ChangeAction.Update}"),
					new XElement(ns + "Etag", "unsupported")
				)
			);
		}

		public XElement CreateDeleteResponseXml(string projectId)
		{
			XNamespace ns = ConfigurationXmlNamespace;

			return new XElement(ns + "ChangesEvent",
				new XAttribute("recenttimestamp", DateTime.Now.ToUniversalTime()),
				new XAttribute("source", "NotSet"),
				new XElement(ns + "ChangeEventItem",
					new XElement(ns + "Uri", "projects/$" + projectId),
					new XElement(ns + "CollectionId", ":projects"),
					new XElement(ns + "Changed", GetNow() ?? ""),
					new XElement(ns + "EventId", $"{Guid.NewGuid()}"),
					new XElement(ns + "EntityId", projectId ?? ""),
					new XElement(ns + "Action", $"{ChangeAction.Delete}"),
					new XElement(ns + "Etag", "unsupported")
				)
			);
		}

		/// <summary>
		/// Formats the current time as a UTC XML dateTime ending in Z, using the same format on
		/// every call.
		/// </summary>
		private static string GetNow()
		{
			return XmlConvert.ToString(DateTime.Now.ToUniversalTime(), XmlDateTimeSerializationMode.Utc);
		}
	}
}
