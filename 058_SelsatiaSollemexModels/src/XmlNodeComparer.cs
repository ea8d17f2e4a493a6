namespace Selsatia.Sollemex.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Comparer to collect differences of two xml files
    /// </summary>
    public class XmlNodeComparer
    {
        /// <summary>
        /// The new XML file
        /// </summary>
        private XElement newXmlFile;
        
        /// <summary>
        /// The old XmlFile
        /// </summary>
        private XElement oldXmlFile;

        /// <summary>
        /// The NodeNames Changed
        /// </summary>
        private IEnumerable<XName> nodeNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlNodeComparer"/> class.
        /// </summary>
        /// <param name="oldXmlFile">The old XML file.</param>
        public XmlNodeComparer(XElement oldXmlFile)
        {
            this.oldXmlFile = oldXmlFile;
        }

        /// <summary>
        /// Gets special changed nodes.
        /// </summary>
        private IEnumerable<XName> ChangedNodes
        {
            get
            {
                return this.nodeNames;
            }
        }

        /// <summary>
        /// This overload starts from a new empty list, so each call returns only the names changed
        /// by that call.
        /// </summary>
        public static IList<XName> CollectNodesAndUpdateNodes(XElement newXml, XElement oldXml)
        {
            IList<XName> nodes = new List<XName>();
            CollectNodesAndUpdateNodes(nodes, newXml, oldXml);
            return nodes;
        }

        public static void CollectNodesAndUpdateNodes(IList<XName> nodes, XElement newXml, XElement oldXml)
        {
            // Children are paired by position, not by name. Both elements must list their children
            // in the same order, and the old element needs at least as many children as the new
            // one.
            var oldNodes = oldXml.Elements().GetEnumerator();
            foreach (var item in newXml.Elements())
            {
                oldNodes.MoveNext();
                // Only leaf elements on the old side take a value. Setting Value on an element
                // with children would replace those children with text.
                if (item.Value != oldNodes.Current.Value && !oldNodes.Current.HasElements)
                {
                    // The new value is written into the old tree, so the old tree becomes the
                    // baseline for the next comparison.
                    oldNodes.Current.Value = item.Value;
                    nodes.Add(item.Name);
                }
            }
        }

        /// <summary>
        /// Sets the old xml file.
        /// </summary>
        /// <param name="element">The element.</param>
        public void SetOldXmlFile(XElement element)
        {
            this.oldXmlFile = element;
        }

        /// <summary>
        /// compares the xml files and returns the difference
        /// </summary>
        /// <param name="newElement">The new xml file</param>
        /// <returns> the changed nodes</returns>
        public IEnumerable<XName> CompareTo(XElement newElement)
        {
            // The old element set by the constructor or SetOldXmlFile stays unchanged here, so
            // repeated calls compare against the same baseline.
            this.newXmlFile = newElement;
            this.CollectNodes();
            return this.ChangedNodes;
        }

        /// <summary>
        /// Compares the singel xml node direclty
        /// </summary>
        /// <param name="newElement">The new element</param>
        /// <param name="oldElement">The old element</param>
        /// <param name="entry">The entry to update</param>
        /// <returns>the changed nodes</returns>
        public IEnumerable<XName> UpdateNodes(XElement newElement, XElement oldElement, string entry)
        {
            this.oldXmlFile = oldElement;
            this.newXmlFile = newElement;
            this.CollectNodesAndUpdateNodes();
            return this.ChangedNodes;
        }

        /// <summary>
        /// Collects the nodes and update nodes.
        /// </summary>
        private void CollectNodesAndUpdateNodes()
        {
            var list = new List<XName>();
            // This applies the same positional pairing and leaf-only update as the static
            // overload, but stores the result in this instance.
            var oldChilds = this.oldXmlFile.Elements().GetEnumerator();
            foreach (var item in this.newXmlFile.Elements())
            {
                oldChilds.MoveNext();
                if (item.Value != oldChilds.Current.Value && !oldChilds.Current.HasElements)
                {
                    oldChilds.Current.Value = item.Value;
                    list.Add(item.Name);
                }
            }

            {
                // DescendantsAndSelf().First() is the element itself. A leaf root is therefore
                // compared and updated as well, which the child loop alone never does.
                var oldRootNode = this.oldXmlFile.DescendantsAndSelf().First();
                {
                    var newRootNode = this.newXmlFile.DescendantsAndSelf().First();
                    if (!oldRootNode.HasElements && oldRootNode.Value != newRootNode.Value)
                    {
                        oldRootNode.Value = newRootNode.Value;
                        list.Add(oldRootNode.Name);
                    }

                    // Each call replaces the stored names, so ChangedNodes always reflects only
                    // the latest comparison.
                    this.nodeNames = list.AsEnumerable();
                }
            }
        }

        /// <summary>
        /// compares the xml files and collects the changed nodes
        /// </summary>
        private void CollectNodes()
        {
            var list = new List<XName>();
            // This walks all descendants in document order and never modifies the old tree. A
            // parent's Value concatenates its descendants' text, so parents are reported too. For
            // example, <r><a><b>1</b></a></r> against <r><a><b>2</b></a></r> reports both a and b.
            var oldNodes = this.oldXmlFile.Descendants().GetEnumerator();
            foreach (var item in this.newXmlFile.Descendants())
            {
                if (oldNodes.MoveNext() && item.Value != oldNodes.Current.Value)
                {
                    list.Add(item.Name);
                }
            }

            this.nodeNames = list.AsEnumerable();
        }
    }
}
