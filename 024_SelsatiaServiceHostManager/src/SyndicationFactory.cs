/*
 * Turns a sequence of project XML elements into a syndication feed, with one item per project, a
 * fixed feed id and relative links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Syndication;
using Selsatia.Service.Configuration.Syndication.Writer.Atom;
using log4net;
using Selsatia.BaseSystem.Helper;
using static Selsatia.Service.Configuration.Definitions;

namespace Selsatia.Service.HostManager
{
	internal class SyndicationFactory : ISyndicationFactory
	{
		public SyndicationFeed CreateFeed(IEnumerable<XElement> projects)
		{
			return new SyndicationFeed(projects.Select(CreateItem))
			{
				Id = "AA7BE42C-EF97-488D-A175-B9E823E47E4D",
				Links = { new SyndicationLink(ToUri("projects")) }
			};
		}

		/// <summary>
		/// The item id and links come from the project's EntityId child. For EntityId "42" the item
		/// links to projects/$42 and to projects/$42/projectparts. If EntityId is missing, the cast
		/// yields null, so the links become projects/$ and projects/$/projectparts.
		/// </summary>
		private SyndicationItem CreateItem(XElement proj)
		{
			var entityId = (string)proj.Element(ConfigurationXmlNamespace + "EntityId");

			var item = new SyndicationItem
			{
				Id = entityId,
				Content = new XElementSyndicationContent(proj, "application/xml")
			};

			item.Categories.Add(new SyndicationCategory { Name = "project" });
			item.Links.Add(new SyndicationLink(ToUri($"projects/${entityId}")));

			// This second link sets qname, cat, href and type as raw attribute extensions rather
			// than through SyndicationLink's own properties.
			var link = new SyndicationLink();
			link.AttributeExtensions.Add(new XmlQualifiedName("qname"), "projectparts");
			link.AttributeExtensions.Add(new XmlQualifiedName("cat"), "projectpart");
			link.AttributeExtensions.Add(new XmlQualifiedName("href"), $"projects/${entityId}/projectparts");
			link.AttributeExtensions.Add(new XmlQualifiedName("type"), "application/atom+xml;type=feed");

			item.Links.Add(link);

			return item;
		}

		/// <summary>
		/// Every link here is relative, and no base address is set in this class.
		/// </summary>
		private Uri ToUri(string value) => new Uri(value, UriKind.Relative);
	}
}
