/*
 * Models a configuration association that links exactly two ends, each a multiplicity plus a set
 * of collection uids, and builds it from Association XML elements in the configuration namespace.
 * Parse reads the Uid attribute and the first two End children, handing each to End.Parse, which
 * reads the optional Multiplicity attribute and the Uid of every Collection child. GetOppositeEnd
 * lets a caller start from one collection uid and reach the other side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataModel
{
    public class Association
    {
        public static readonly XNamespace TargetNamespace = Definitions.ConfigurationXmlNamespace;
        public static readonly XName FullQualifiedAssociationElementName = Definitions.ConfigurationXmlNamespace + "Association";

        public Association(string uid, End one, End two)
        {
            if(uid == null)
            {
                throw new ArgumentNullException("uid");
            }

            if (one == null)
            {
                throw new ArgumentNullException("one");
            }

            if (two == null)
            {
                throw new ArgumentNullException("two");
            }

            this.Uid = uid;
            // Ends always holds exactly two entries in constructor order, which GetOppositeEnd
            // relies on.
            this.Ends = new List<End>() { one, two };
        }

        public string Uid { get; private set; }

        public IEnumerable<End> Ends { get; private set; }

        public class End
        {
            public End(MultiplicityValue multiplicity, IEnumerable<string> collectionUids)
            {
                if (collectionUids == null)
                {
                    throw new ArgumentNullException("collectionUids");
                }

                this.Multiplicity = multiplicity;
                this.CollectionUids = collectionUids;
            }

            public MultiplicityValue Multiplicity { get; private set; }

            public IEnumerable<string> CollectionUids { get; private set; }

            public static End Parse(XElement element, XNamespace targetNamespace)
            {
                var multiplicityAttribute = element.Attribute("Multiplicity");

                // Without a Multiplicity attribute the parameterless MultiplicityValue is used.
                // The uid sequence is a deferred Select, so a Collection lacking Uid only throws
                // when CollectionUids is enumerated, and each enumeration rereads the XML.
                return new End(
                    multiplicityAttribute != null ? new MultiplicityValue(multiplicityAttribute.Value) : new MultiplicityValue(),
                    element.Elements(targetNamespace + "Collection").Select(xelement => xelement.Attribute("Uid").Value));
            }
        }

        public static Association Parse(XElement element)
        {
            // Fewer than two End elements make ElementAt throw; any after the second are ignored.
            var assocEnds = element.Elements(TargetNamespace + "End").ToList();

            return new Association(
               element.Attribute("Uid").Value,
               End.Parse(assocEnds.ElementAt(0), TargetNamespace),
               End.Parse(assocEnds.ElementAt(1), TargetNamespace)
               );
        }


        public End GetOppositeEnd(string fromCollectionUid)
        {
            var thisEnd = this.Ends.FirstOrDefault(end => end.CollectionUids.Any(cuid => cuid.Equals(fromCollectionUid)));
            if (thisEnd == null)
            {
                // [collectionUid] is not part of this association
                return null;
            }
            else
            {
                // return opposite end of [collectionUid]'s end
                return this.Ends.FirstOrDefault(end => thisEnd != end);
            }
        }
    }
}
