/*
 * Answers lookups over one set of import entries: users, user groups, typed elements, channels,
 * associations, parent and child links, and security-area rights. Most queries begin with
 * GetEntries, which copies the entry sequence into an array, and then filter it by collection
 * name, by entry kind (XML entry or association entry), or by values read from each entry's XML
 * through an interpreter built by the injected factory. Associations lead to other entries by
 * matching their end ids against entity ids, or their end hrefs against file names. Many results
 * are lazy, so the filtering runs when the caller enumerates them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
	/// <summary>
	/// Enumerating an instance yields every entry that is an IEntry, taken from the same snapshot
	/// the queries use.
	/// </summary>
	internal class EntityRetriever : IEntityRetriever, IEnumerable<IEntry>, IEnumerable
	{
		/// <summary>
		/// Set only by the public constructor; when the internal one is used it stays null and
		/// GetBy(IIdObject) falls back to a linear scan.
		/// </summary>
		private readonly IEntries deviceEntries;

		private readonly IKeyFactory keyFactory;

		private readonly IEnumerable<IEntry> entries;

		private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

		/// <summary>
		/// Turns an association end's Cat string into an EntityType so it can be compared with the
		/// requested type.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

		/// <summary>
		/// Renders a QualifiedName as a string so it can be compared with an association's Uaid.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

		public EntityRetriever(IEntries deviceEntries, IKeyFactory keyFactory, Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
			: this(deviceEntries.ImportEntries, keyFactory, xmlInterpreterCreator)
		{
			// Runs after the chained constructor has already stored deviceEntries.ImportEntries as
			// the entry sequence.
			this.deviceEntries = deviceEntries;
		}

		internal EntityRetriever(IEnumerable<IEntry> deviceEntries, IKeyFactory keyFactory, Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
		{
			entries = deviceEntries;
			this.keyFactory = keyFactory;
			this.xmlInterpreterCreator = xmlInterpreterCreator;
		}

		public IEnumerable<IXmlEntry> GetUsers()
		{
			return GetEntries(QualifiedName.Users);
		}

		public IEnumerable<IXmlEntry> GetUsers(BuiltInUserTypes builtInUserType)
		{
			foreach (IXmlEntry item in GetUsers())
			{
				// Builds a fresh interpreter for each user and reads its BuiltInType value from
				// the XML.
				if (xmlInterpreterCreator(item.Content).GetCustomTypeValue<BuiltInUserTypes>("BuiltInType").Equals(builtInUserType))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<IXmlEntry> GetUsers(UserRole userRole)
		{
			// If no group has the role, null is passed as the source id; ToList runs the
			// association walk at once, so the caller gets a fixed list.
			return GetAssociatedEntities(GetUserGroup(userRole)?.GetEntityId(), QualifiedName.UsersAndGroupsAssociation).ToList();
		}

		public IEnumerable<IXmlEntry> GetEntries(QualifiedName entryCollection)
		{
			return GetEntries().OfType<IXmlEntry>().Where((IXmlEntry xmlEntry) => xmlEntry.CollectionMatches(entryCollection));
		}

		public IEnumerable<IXmlEntry> GetTypedElements(TypedElementTypeEnum type)
		{
			return from entry in GetEntries(QualifiedName.TypedElements)
				where entry.GetElementValue<TypedElementTypeEnum>("Type").Equals(type)
				select entry;
		}

		public IEnumerable<IXmlEntry> GetChannels(string typeUrn)
		{
			return from entry in GetEntries(QualifiedName.Channels)
				where entry.GetElementValue<string>("ChannelTypeUrn").Equals(typeUrn)
				select entry;
		}

		public IEntry GetBy(IIdObject entityId)
		{
			IKey key = keyFactory.Create(entityId);
			// The keyed lookup is tried first; the scan by id runs when deviceEntries is null or
			// the lookup returns null.
			return deviceEntries?.GetBy(key) ?? entries.FirstOrDefault((IEntry entry) => entry?.GetEntityId() == entityId.Id);
		}

		public IEntry GetBy(string entityId)
		{
			return entries.FirstOrDefault((IEntry entry) => entry?.GetEntityId() == entityId);
		}

		public IEnumerable<IAssocEntry> GetAssociationsAssociatedWith(IEntry entry)
		{
			return GetEntries().OfType<IAssocEntry>().Where((IAssocEntry assocEntry) => assocEntry.IsAssociatedWith(entry.GetEntityId()));
		}

		public IEnumerable<IAssocEntry> GetAssociations(QualifiedName qualifiedName)
		{
			return GetEntries().OfType<IAssocEntry>().Where((IAssocEntry assocEntry) => assocEntry.CollectionMatches(qualifiedName));
		}

		public IEnumerable<IAssocEntry> GetAssociationsAssociatedWith(IEntry entry, QualifiedName qualifiedName)
		{
			return GetAssociationsAssociatedWith(entry).Where((IAssocEntry assocEntry) => assocEntry.CollectionMatches(qualifiedName));
		}

		public IXmlEntry GetAssociatedEntry(IAssocEntry assocEntry, EntityType type)
		{
			// Takes the first end whose category converts to the requested type; any later
			// matching end is ignored.
			IAssocEndEntry assocEndEntry = assocEntry.Ends.FirstOrDefault((IAssocEndEntry end) => type.Equals(EntityTypeConverter.ConvertFromString(end.Cat)));
			if (assocEndEntry != null)
			{
				// Adds ".xml" to the end's Href and requires an exact file-name match, e.g. Href
				// "a/b" matches only "a/b.xml".
				return GetEntries().OfType<IXmlEntry>().FirstOrDefault((IXmlEntry entry) => entry.FileName.Equals(assocEndEntry.Href + ".xml"));
			}
			return null;
		}

		public IEnumerable<IXmlEntry> GetAssociatedEntries(IXmlEntry entry, EntityType targetType)
		{
			// Grouping by the entry itself removes duplicates when several associations reach the
			// same entry; associations with no end of the target type resolve to null, which then
			// appears once.
			return from assoc in GetAssociationsAssociatedWith(entry)
				select GetAssociatedEntry(assoc, targetType) into xmlEntry
				group xmlEntry by xmlEntry into xmlEntryGroup
				select xmlEntryGroup?.Key;
		}

		public IEnumerable<IEntry> GetSubTreeOf(IEntry entity)
		{
			// Every entry whose file name starts with the key's Uri counts as part of the subtree;
			// Except then removes the entity itself.
			string filenameWithoutExtentsion = keyFactory.Create(entity.FileName).Uri;
			return GetEntries().OfType<IXmlEntry>().Where((IXmlEntry entry) => entry.FileName.StartsWith(filenameWithoutExtentsion))
				.Except(new IEntry[1] { entity });
		}

		public IEnumerable<T> GetChildren<T>(IEntry parent) where T : IEntry
		{
			return from entry in GetEntries().OfType<T>()
				where entry.GetParentId() == parent.GetEntityId()
				select entry;
		}

		public IXmlEntry GetParentOf(IXmlEntry childEntry)
		{
			return GetEntries().OfType<IXmlEntry>().FirstOrDefault((IXmlEntry entry) => entry.GetEntityId() == childEntry.GetParentId());
		}

		public IEnumerable<T> GetChildren<T>(IEntry parent, QualifiedName qualifiedName) where T : IEntry
		{
			return GetChildren<T>(parent).Where((T child) => child.CollectionMatches(qualifiedName));
		}

		public IEnumerable<IXmlEntry> GetSecurityAreas()
		{
			foreach (IXmlEntry item in from entry in GetEntries().OfType<IXmlEntry>()
				where entry.CollectionMatches(QualifiedName.TypedElements)
				select entry)
			{
				if (xmlInterpreterCreator(item.Content).GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype").Equals(TypedElementSubTypeEnum.SecurityArea))
				{
					yield return item;
				}
			}
		}

		public IXmlEntry GetProfile(IXmlEntry user)
		{
			IXmlInterpreter xmlInterpreter = xmlInterpreterCreator(user.Content);
			string nodeValue = xmlInterpreter.GetNodeValue("LogicalName");
			// Only typed elements are checked; the first profile whose LogicalName equals the
			// user's is returned, or null if none.
			foreach (IXmlEntry item in GetEntries().OfType<IXmlEntry>().Where((IXmlEntry entry) => entry.CollectionMatches(QualifiedName.TypedElements)))
			{
				xmlInterpreter = xmlInterpreterCreator(item.Content);
				if (xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type").Equals(TypedElementTypeEnum.Profile) && nodeValue == xmlInterpreter.GetNodeValue("LogicalName"))
				{
					return item;
				}
			}
			return null;
		}

		public IEnumerable<IXmlEntry> GetAssociatedEntities(string sourceId, QualifiedName? associationQualifiedName = default(QualifiedName?))
		{
			// The set removes repeated ids, so each associated entity is yielded once even when
			// several associations link it.
			HashSet<string> idList = new HashSet<string>();
			foreach (IAssocEntry item in GetEntries().OfType<IAssocEntry>())
			{
				// When an association name is given, associations whose Uaid differs from its
				// string form are skipped.
				if (associationQualifiedName.HasValue && !(item.Uaid == QualifiedNameConverter.ConvertToString(associationQualifiedName)))
				{
					continue;
				}
				// If both ends equal sourceId, only the target id is added because of the else-if.
				if (item.Source.Uid == sourceId)
				{
					idList.Add(item.Target.Uid);
				}
				else if (item.Target.Uid == sourceId)
				{
					idList.Add(item.Source.Uid);
				}
			}
			foreach (string entityId in idList)
			{
				// First throws if no XML entry carries the collected id; the entries are also
				// rescanned for each id.
				yield return GetEntries().OfType<IXmlEntry>().First((IXmlEntry e) => e.GetEntityId() == entityId);
			}
		}

		public IEnumerable<IXmlEntry> GetSecurityAreaRights()
		{
			foreach (IXmlEntry securityArea in GetSecurityAreas())
			{
				// Each security area is expanded into the rights linked to it, so a right shared
				// by two areas is yielded twice.
				foreach (IXmlEntry associatedEntity in GetAssociatedEntities(securityArea.GetEntityId(), QualifiedName.ASSOC_SECAREA_RIGHT_BGGRUENID))
				{
					yield return associatedEntity;
				}
			}
		}

		public IEnumerable<IXmlEntry> GetAssociatedSecurityAreaRights(string associatedUserId)
		{
			// Keeps only the rights linked to the user that are also linked to at least one
			// security area.
			return from rightId in GetAssociatedEntities(associatedUserId, QualifiedName.ASSOC_USER_SECAREADEFPERM_RIGHT_BGGRUENID)
				where GetAssociatedEntities(rightId.GetEntityId(), QualifiedName.ASSOC_SECAREA_RIGHT_BGGRUENID).Any()
				select rightId;
		}

		public IEnumerator<IEntry> GetEnumerator()
		{
			return GetEntries().OfType<IEntry>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private IEntry[] GetEntries()
		{
			// Copies the sequence on every call, so each query sees the entries as they are at
			// that moment, at the cost of a new array for each nested lookup.
			return entries.ToArray();
		}

		private IXmlEntry GetUserGroup(UserRole userRole)
		{
			foreach (IXmlEntry item in GetEntries(QualifiedName.UserGroups))
			{
				// Returns the first group whose Role matches, or null after checking them all.
				if (xmlInterpreterCreator(item.Content).GetCustomTypeValue<UserRole>("Role") == userRole)
				{
					return item;
				}
			}
			return null;
		}
	}
}
