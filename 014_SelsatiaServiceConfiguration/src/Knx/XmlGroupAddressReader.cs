/*
 * Streams group addresses out of an XmlReader. Nesting of GroupRange elements is tracked as a
 * chain: a start tag pushes a new range, an end tag moves back to the parent, and each
 * GroupAddress that parses is yielded with the range that is current at that point.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Knx
{
    internal class XmlGroupAddressReader : IEnumerable<GroupAddress>
    {
        private readonly XmlReader xmlReader;
        /// <summary>
        /// The current innermost range, or null outside any range. The enumerator shares this field
        /// and the reader, so enumeration continues from wherever the reader is positioned rather
        /// than restarting.
        /// </summary>
        private GroupRange parentRange;

        public XmlGroupAddressReader(XmlReader xmlReader)
        {
            this.xmlReader = xmlReader;
        }

        #region IEnumerable Member

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<GroupAddress> GetEnumerator()
        {
            while (this.xmlReader.Read())
            {
                if (this.xmlReader.IsStartElement("GroupRange"))
                {
                    this.parentRange = this.CreateGroupRange(this.parentRange);
                }
                else if (this.xmlReader.LocalName == "GroupRange" && this.xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    // Returns to the enclosing range. For example, after </GroupRange> closes a
                    // range named B nested in A, addresses read next are attached to A.
                    this.parentRange = this.parentRange.Parent;
                }
                else if (this.xmlReader.IsStartElement("GroupAddress"))
                {
                    GroupAddress address = this.CreateGroupAddress();
                    if (address != null)
                    {
                        yield return address;
                    }
                }
            }
        }

        #endregion

        private GroupAddress CreateGroupAddress()
        {
            // Loads the whole GroupAddress element through a subtree reader so that its attributes
            // can be read as an XElement.
            XElement gaElement = XElement.Load(this.xmlReader.ReadSubtree());
            GroupAddressValue value;
            if (GroupAddressValue.TryParse(gaElement.Attribute("Address").Value, out value))
            {
                return new GroupAddress(
                         gaElement.Attribute("Name").Value, value.Address, this.parentRange);
            }

            return null;
        }

        private GroupRange CreateGroupRange(GroupRange theParentRange)
        {
            ushort rangeStart, rangeEnd;
            // An empty range has no end tag to pop it, so it is not pushed.
            if (!this.xmlReader.IsEmptyElement && ushort.TryParse(this.xmlReader.GetAttribute("RangeStart"), out rangeStart) && 
                ushort.TryParse(this.xmlReader.GetAttribute("RangeEnd"), out rangeEnd))
            {
                // The new range wraps the previous one as its parent. Invalid or missing bounds
                // leave the current range in place.
                theParentRange = new GroupRange(this.xmlReader.GetAttribute("Name"), rangeStart, rangeEnd, theParentRange);
            }

            return theParentRange;
        }
    }
}
