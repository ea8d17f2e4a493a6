using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.Service.Configuration.Xml
{
    /// <summary>
    /// Class XmlNodeComparer.
    /// </summary>
    public class XmlNodeComparer
    {
        private XElement newXmlFile;
        private XElement oldXmlFile;
        private IEnumerable<XElement> changedElement;
        private XElement changedNodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlNodeComparer"/> class.
        /// </summary>
        /// <param name="oldXmlFile">oldXmlFile description</param>
        public XmlNodeComparer(XElement oldXmlFile)
        {
            this.oldXmlFile = oldXmlFile;
        }

        /// <summary>
        /// ChangedElement description
        /// </summary>
        /// <value>ChangedElement description</value>
        private IEnumerable<XElement> ChangedElement => changedElement;

        /// <summary>
        /// SetOldXmlFile description
        /// </summary>
        /// <param name="element">element description</param>
        public void SetOldXmlFile(XElement element)
        {
            oldXmlFile = element;
        }

        /// <summary>
        /// CompareTo description
        /// </summary>
        /// <param name="newElement">newElement description</param>
        /// <returns>CompareTo description</returns>
        public IEnumerable<XElement> CompareTo(XElement newElement)
        {
            newXmlFile = newElement;
            this.CollectNodes();

            return this.ChangedElement;
        }

        /// <summary>
        /// ChangedNodes description
        /// </summary>
        /// <returns>ChangedNodes description</returns>
        public XElement ChangedNodes()
        {
            return changedNodes;
        }

        private void CollectNodes()
        {
            var list = new List<XElement>();
            changedNodes = null;
            // Bookkeeping fields are left out, so changes to the id, timestamps or author never
            // appear as changed properties.
            var ignore = new List<XName>
            {
                XName.Get("EntityId", Definitions.ConfigurationXmlNamespace.NamespaceName),
                XName.Get("Created", Definitions.ConfigurationXmlNamespace.NamespaceName),
                XName.Get("LastModified", Definitions.ConfigurationXmlNamespace.NamespaceName),
                XName.Get("Author", Definitions.ConfigurationXmlNamespace.NamespaceName)
            };

            // Both trees are walked in document order in lockstep, so they are matched only by
            // position. An inserted or removed node shifts every later pair, and only leaves with
            // the same name at the same position are compared.
            var enu2 = oldXmlFile.Descendants().GetEnumerator();
            foreach (var o in newXmlFile.Descendants())
            {
                // When the old tree runs out, MoveNext returns false and the remaining new nodes are
                // skipped by the check below.
                var hasOld = enu2.MoveNext();

                if (hasOld && !o.Descendants().Any())
                {
                    if (!ignore.Contains(o.Name))
                    {
                        if (o.Name == enu2.Current.Name && o.Value != enu2.Current.Value)
                        {
                            var refElement = o;

                            // The ancestor path up to just below the root is prepended into
                            // changedNodes. It is reset on every call, so the paths of all changed
                            // leaves of this call, the latest first, form one chain.
                            while (refElement.Parent != null
                                   && refElement.Parent.Parent != null
                                   && refElement.Parent != newXmlFile)
                            {
                                refElement = refElement.Parent;

                                var refEl = new XElement(Definitions.ConfigurationXmlNamespace + "Value");
                                refEl.SetValue(refElement.Name.LocalName);

                                changedNodes = new XElement(Definitions.ConfigurationXmlNamespace + "Item", refEl, changedNodes);
                            }

                            list.Add(
                                new XElement(Definitions.ConfigurationXmlNamespace + "ChangedProperty",
                                new XElement(Definitions.ConfigurationXmlNamespace + "PropertyName", o.Name.LocalName),
                                new XElement(Definitions.ConfigurationXmlNamespace + "OldValue", enu2.Current.Value),
                                new XElement(Definitions.ConfigurationXmlNamespace + "NewValue", o.Value)));
                        }
                    }
                }
            }    

            // The list is replaced on every call, as ChangedNodes is.
            changedElement = list;
        }
    }
}
