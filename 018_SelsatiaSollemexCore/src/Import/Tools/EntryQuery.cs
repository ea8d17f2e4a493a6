/*
 * Keeps XML entries in a list and narrows them by collection, entity id, parent or any predicate.
 * Every filter goes through Where, which runs FilterEntries over the current list and copies the
 * matches into a new EntryQuery, leaving this one unchanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.Tools
{
    public class EntryQuery : List<IXmlEntry>, IEntryQuery
    {
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

        public EntryQuery(IEnumerable<IXmlEntry> entries)
        {
            entries.ForEach(entry => this.Add(entry));
        }

        public IEntryQuery WhereCollectionMatches(QualifiedName colletion)
        {
            return this.Where(entry => entry.CollectionMatches(colletion));
        }

        public IEntryQuery WhereCollectionMatches(string colletion)
        {
            return this.Where(entry => entry.CollectionMatches(colletion));
        }

        public IEntryQuery WhereParentMatches(IXmlEntry parent)
        {
            string parentId = parent.GetEntityId();

            // The parent's Collection string is converted to a QualifiedName, which tells
            // GetParentId which collection to read each child's parent id from. A string that does
            // not convert gives an empty query instead of an error.
            if (QualifiedNameConverter.ConvertFromString(parent.Collection) is QualifiedName collection)
            {
                // parentId is the receiver of Equals, so a null parent id throws
                // NullReferenceException as soon as any entry is tested.
                return this.Where(entry => parentId.Equals(entry.GetParentId(collection)));
            }
            else
            {
                return new EntryQuery(new IXmlEntry[0]);
            }
        }

        public IEntryQuery WhereIdMatches(string id)
        {
            // id must not be null when the query has entries, since id.Equals is called for each
            // one.
            return this.Where(entry => id.Equals(entry.GetEntityId()));
        }

        public IEntryQuery Where(System.Predicate<IXmlEntry> matches)
        {
            return new EntryQuery(this.FilterEntries(matches));
        }

        private IEnumerable<IXmlEntry> FilterEntries(System.Predicate<IXmlEntry> filter)
        {
            foreach (IXmlEntry entry in this)
            {
                if (filter(entry))
                {
                    yield return entry;
                }
            }
        }
    }
}
