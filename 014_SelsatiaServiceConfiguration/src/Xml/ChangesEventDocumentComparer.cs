/*
 * Compares a stored change-event document with a new one. ChangeEventItem and
 * CollectionResetChangeEventItem children of both are grouped by their Uri child. The first item
 * of each original group is diffed through XmlNodeComparer against the first new item with the
 * same Uri. The ChangedProperty elements of all pairs are returned together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.Service.Configuration.Xml
{
    /// <summary>
    /// Class ChangesEventDocumentComparer.
    /// </summary>
    public class ChangesEventDocumentComparer
    {
        private readonly XElement xml;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangesEventDocumentComparer"/> class.
        /// </summary>
        /// <param name="xml">xml description</param>
        public ChangesEventDocumentComparer(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException(nameof(xml));
            }

            this.xml = xml;
        }

        /// <summary>
        /// CompareTo description
        /// </summary>
        /// <param name="newElement">newElement description</param>
        /// <returns>CompareTo description</returns>
        public IEnumerable<XElement> CompareTo(XElement newElement)
        {
            List<XElement> orig = xml.Elements(Definitions.ConfigurationXmlNamespace + "ChangeEventItem").ToList();
            orig.AddRange(xml.Elements(Definitions.ConfigurationXmlNamespace + "CollectionResetChangeEventItem"));

            // Every item needs a Uri child in the configuration namespace, or reading Value throws
            // NullReferenceException. Items that share a Uri fall into one group, and only the
            // first of them is compared.
            IEnumerable<IGrouping<string, XElement>> origUrlElementGroup = orig.GroupBy(xe => xe.Element(Definitions.ConfigurationXmlNamespace + "Uri").Value);

            List<XElement> newItems = newElement.Elements(Definitions.ConfigurationXmlNamespace + "ChangeEventItem").ToList();
            newItems.AddRange(newElement.Elements(Definitions.ConfigurationXmlNamespace + "CollectionResetChangeEventItem"));

            IEnumerable<IGrouping<string, XElement>> newUrlElementGroup = newItems.GroupBy(xe => xe.Element(Definitions.ConfigurationXmlNamespace + "Uri").Value);
            // Only the totals are checked. For example, one item with Uri A on each side passes
            // here, but fails at Single below if the new Uri is B.
            if (orig.Count != newItems.Count)
            {
                throw new Exception($"Count of elements differs! {orig.Count} <=> {newItems.Count}");
            }

            var list = new List<XElement>();

            origUrlElementGroup.Select(
             grpOrig =>
             {
                 var comparer = new XmlNodeComparer(grpOrig.First());

                 // Single throws InvalidOperationException when no new group has this key. GroupBy
                 // keys are distinct, so there is never more than one match.
                 return comparer.CompareTo(newUrlElementGroup.Single(grpNew => grpNew.Key.Equals(grpOrig.Key)).First()).ToList();
             }).Foreach(list.AddRange);

            return list;
        }
    }
}
