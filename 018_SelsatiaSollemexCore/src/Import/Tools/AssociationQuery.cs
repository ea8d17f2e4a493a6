/*
 * Keeps association entries in a list and narrows them by collection, or by the Href, Uid or Cat
 * of their Source end, Target end or either end. Every filter runs the private FilterEntries
 * iterator over the current list and feeds the matches into a new AssociationQuery, so calls can
 * be chained and the original list is left as it was. Parent and opposite matching turn an
 * entity's XML file name into a folder uri and compare it with the Source or Target Href.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.Tools
{
    public class AssociationQuery : List<IAssocEntry>, IAssociationQuery
    {
        private const string XmlEntityFileExtension = ".xml";

        /// <summary>
        /// Copies the given entries into this list one by one with Add, so a filtered sequence is
        /// read out when the new query is built.
        /// </summary>
        public AssociationQuery(IEnumerable<IAssocEntry> entries)
        {
            entries.ForEach(entry => this.Add(entry));
        }

        /// <summary>
        /// Hands non-generic enumeration to List's own enumerator, so both enumeration paths see
        /// the same items.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region Where Collection matches

        public IAssociationQuery WhereCollectionMatches(QualifiedName colletion)
        {
            return new AssociationQuery(this.FilterEntries(entry => entry.CollectionMatches(colletion)));
        }


        public IAssociationQuery WhereCollectionMatches(string colletion)
        {
            return new AssociationQuery(this.FilterEntries(entry => entry.CollectionMatches(colletion)));
        }

        #endregion

        #region Where Parent matches

        public IAssociationQuery WhereParentMatches(IXmlEntry parent)
        {
            // Cuts the last four characters, the length of ".xml", without checking what they are:
            // "a/b.xml" (length 7) gives "a/b". A FileName shorter than four characters makes
            // Substring throw ArgumentOutOfRangeException.
            string parentFolder = parent.FileName.Substring(0, parent.FileName.Length - XmlEntityFileExtension.Length);
            // The match is an exact, case-sensitive string comparison against each entry's Source
            // Href.
            return this.WhereSourceUriMatches(uriMatches: uri => uri.Equals(parentFolder));
        }

        #endregion

        #region Where Opposite matches

        public IAssociationQuery WhereOppositeMatches(IXmlEntry opposite)
        {
            string oppositeFolder = opposite.FileName.Substring(0, opposite.FileName.Length - XmlEntityFileExtension.Length);
            // Uses the same folder derivation as WhereParentMatches, but compares the result with
            // the Target Href.
            return this.WhereTargetUriMatches(uriMatches: uri => uri.Equals(oppositeFolder));
        }

        #endregion

        #region Where Source Member Matches

        public IAssociationQuery WhereSourceUriMatches(System.Predicate<string> uriMatches)
        {
            return this.WhereSourceMatches(node => uriMatches(node.Href));
        }

        public IAssociationQuery WhereSourceIdMatches(System.Predicate<string> idMatches)
        {
            return this.WhereSourceMatches(node => idMatches(node.Uid));
        }

        public IAssociationQuery WhereSourceCollectionMatches(System.Predicate<string> collectionMatches)
        {
            return this.WhereSourceMatches(node => collectionMatches(node.Cat));
        }

        #endregion

        #region Where Target Member Matches

        public IAssociationQuery WhereTargetUriMatches(System.Predicate<string> uriMatches)
        {
            return this.WhereTargetMatches(node => uriMatches(node.Href));
        }

        public IAssociationQuery WhereTargetIdMatches(System.Predicate<string> idMatches)
        {
            return this.WhereTargetMatches(node => idMatches(node.Uid));
        }

        public IAssociationQuery WhereTargetCollectionMatches(System.Predicate<string> collectionMatches)
        {
            return this.WhereTargetMatches(node => collectionMatches(node.Cat));
        }

        #endregion

        #region Where Target||Source Member Matches 

        public IAssociationQuery WhereAnyEndUriMatches(System.Predicate<string> uriMatches)
        {
            return this.WhereAnyEndMatches(node => uriMatches(node.Href));
        }

        public IAssociationQuery WhereAnyEndIdMatches(System.Predicate<string> idMatches)
        {
            return this.WhereAnyEndMatches(node => idMatches(node.Uid));
        }

        public IAssociationQuery WhereAnyEndCollectionMatches(System.Predicate<string> collectionMatches)
        {
            return this.WhereAnyEndMatches(node => collectionMatches(node.Cat));
        }

        #endregion

        #region Generic Where

        private IAssociationQuery WhereSourceMatches(System.Predicate<IAssocEndEntry> endNodeMatches)
        {
            return new AssociationQuery(this.FilterEntries(entry => endNodeMatches(entry.Source)));
        }

        private IAssociationQuery WhereTargetMatches(System.Predicate<IAssocEndEntry> endNodeMatches)
        {
            return new AssociationQuery(this.FilterEntries(entry => endNodeMatches(entry.Target)));
        }

        private IAssociationQuery WhereAnyEndMatches(System.Predicate<IAssocEndEntry> endNodeMatches)
        {
            // An entry is kept when at least one of its ends matches; an entry with no ends is
            // dropped.
            return new AssociationQuery(this.FilterEntries(entry => entry.Ends.Any(endNodeMatches.Invoke)));
        }

        /// <summary>
        /// A deferred iterator over this list. The list must not change while a new query's
        /// constructor consumes it, or List enumeration throws InvalidOperationException.
        /// </summary>
        private IEnumerable<IAssocEntry> FilterEntries(System.Predicate<IAssocEntry> filter)
        {
            foreach (IAssocEntry entry in this)
                if (filter(entry))
                    yield return entry;
        }

        #endregion
    }
}
