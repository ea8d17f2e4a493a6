/*
 * Builds an Atom feed that describes one batch of queued changes for the configuration service.
 * CreateFeed first adds a batch-history element that carries a key and localization parameters. It
 * then has the queue clean up and reorder itself and drains it. Each item becomes an entry whose
 * category and content depend on the operation type, plus a batch element with URL, verb and undo
 * flag. Entity serialization runs under a lock shared by all instances, and every feed and entry
 * takes its id from one static counter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
	internal class BatchFactory : IBatchFactory
	{
		private readonly IParserRegistration parserRegistration;
		private readonly IAssociationLinkParser associationLinkParser;

		/// <summary>
		/// Several operation types share a verb: entity creation, association creation and
		/// association link updates all become "insert". An OperationType not listed here makes the
		/// indexer in CreateFeed throw KeyNotFoundException.
		/// </summary>
		private static readonly IDictionary<OperationType, string> MapToCommand = new Dictionary<OperationType, string>
		{
			{ OperationType.CreateEntity, "insert" },
			{ OperationType.DeleteEntity, "delete" },
			{ OperationType.UpdateEntity, "update" },
			{ OperationType.CreateAssociation, "insert" },
			{ OperationType.UpdateAssociationLink, "insert" },
			{ OperationType.DeleteAssociation, "delete" },
			{ OperationType.CreateFixedAssociation, "insert" }
		};

		/// <summary>
		/// Static, so parser serialization is serialized across every BatchFactory instance, not
		/// just within one.
		/// </summary>
		private static volatile object syncRoot = new object();

		/// <summary>
		/// Appended to each Atom id and incremented per element, so a feed with two entries uses
		/// three consecutive values.
		/// </summary>
		private static int id = 1;

		public BatchFactory(IParserRegistration parserRegistration, IAssociationLinkParser associationLinkParser)
		{
			this.parserRegistration = parserRegistration;
			this.associationLinkParser = associationLinkParser;
		}

		public XElement CreateFeed(string historyKey, bool undoable, IBatchItemQueue changes, params LocalizationElement[] parameters)
		{
			XElement xElement = CreateAtomElement("feed", "batchOperation");
			XElement content = BuildBatchHistory(historyKey, parameters);
			xElement.Add(content);
			// Must run before draining, because it rebuilds and reorders the queue's contents;
			// Dequeue then yields items in that new order.
			changes.CleanUp();
			while (changes.Count > 0)
			{
				IBatchItem batchItem = changes.Dequeue();
				string value = null;
				object serializedItem = null;
				if (batchItem.OperationType == OperationType.CreateEntity || batchItem.OperationType == OperationType.UpdateEntity)
				{
					IEntityParser parserByModel = parserRegistration.GetParserByModel(batchItem.Model);
					lock (syncRoot)
					{
						serializedItem = parserByModel.Serialize(batchItem.Model);
					}
					// File parsers return CDATA, so its raw text is used as content instead of the
					// CDATA node. The category becomes "category.file" rather than the lowercased
					// enum name.
					if (parserByModel.Category == EntityType.File)
					{
						serializedItem = ((XCData)serializedItem).Value;
						value = "category.file";
					}
					else
					{
						value = System.Convert.ToString(parserByModel.Category).ToLowerInvariant();
					}
				}
				else if (batchItem.OperationType == OperationType.CreateAssociation || batchItem.OperationType == OperationType.CreateFixedAssociation)
				{
					AssociationBatchItem associationBatchItem = (AssociationBatchItem)batchItem;
					value = "Association";
					// The End element points at the model's own URI, with removable written as
					// "true" or "false" by XmlConvert.
					serializedItem = new XElement(XmlNamespace.Configuration + "Association", new XAttribute("removable", System.Xml.XmlConvert.ToString(associationBatchItem.Removable)), new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", batchItem.Model.Id.UriString), new XAttribute("sortindex", associationBatchItem.SortIndex)));
				}
				else if (batchItem.OperationType == OperationType.UpdateAssociationLink)
				{
					value = "Association";
					serializedItem = associationLinkParser.Serialize(((IAssociationLinkBatchItem)batchItem).AssociationLink);
				}
				// DeleteEntity and DeleteAssociation leave value null, so their entry has no category
				// or content, only the batch element.
				XElement entry = CreateAtomElement("entry", value);
				if (value != null)
				{
					entry.Add(new XElement(XmlNamespace.Atom + "category", new XAttribute("term", value)));
					entry.Add(new XElement(XmlNamespace.Atom + "content", new XAttribute("type", "text/xml"), serializedItem));
				}
				entry.Add(new XElement(XmlNamespace.Configuration + "batch", new XAttribute("url", batchItem.BatchUri), new XAttribute("operation", MapToCommand[batchItem.OperationType]), new XAttribute("undo", undoable)));
				xElement.Add(entry);
			}
			return xElement;
		}

		/// <summary>
		/// The title doubles as the category term; for delete entries it is null, so the title
		/// element is empty. Ids look like "uuid:&lt;new guid&gt;;id=7".
		/// </summary>
		private static XElement CreateAtomElement(string name, string title)
		{
			return new XElement(XmlNamespace.Atom + name, new XElement(XmlNamespace.Atom + "title", new XAttribute("type", "text"), title), new XElement(XmlNamespace.Atom + "id", "uuid:" + System.Guid.NewGuid().ToString() + ";id=" + id++), new XElement(XmlNamespace.Atom + "updated", System.DateTime.UtcNow));
		}

		private static XElement BuildBatchHistory(string changelogKey, IEnumerable<LocalizationElement> parameters)
		{
			// The Parameters element is turned into a string, so batchhistory receives it as
			// escaped text rather than as a child element.
			string content = new XElement(XmlNamespace.Configuration + "Parameters", parameters.Select((LocalizationElement element) => new XElement(XmlNamespace.Configuration + "Parameter", new XAttribute("type", GetParameterType(element)), element.ToString()))).ToString();
			return new XElement(XmlNamespace.Configuration + "batchhistory", new XAttribute("key", changelogKey), content);
		}

		private static object GetParameterType(LocalizationElement parameter)
		{
			if (parameter.IsResource)
			{
				return "resource";
			}
			return "literal";
		}
	}
}
