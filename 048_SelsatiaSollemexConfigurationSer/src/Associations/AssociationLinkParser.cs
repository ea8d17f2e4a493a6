/*
 * Converts association links to and from XML Association elements in the configuration namespace,
 * with one End child per member. Serialize writes the link's flag and ids as attributes and adds
 * the ends from SerializeLinkEnds. Parse reads the same attributes back and passes the ends from
 * ParseLinkEnds, the id and the deletable flag to the injected link creator. Links and members are
 * built only through the two constructor delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLinkParser : IAssociationLinkParser
    {
        private static readonly TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));
        private readonly Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator;
        private readonly Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, bool, string, IAssociationLink> associationLinkCreator;

        public AssociationLinkParser(Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator, Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, bool, string, IAssociationLink> associationLinkCreator)
        {
            this.associationMemberCreator = associationMemberCreator;
            this.associationLinkCreator = associationLinkCreator;
        }

        public XElement Serialize(IAssociationLink associationLink)
        {
            var link = new XElement(XmlNamespace.Configuration + "Association");
            // XmlConvert writes the flag as lowercase true or false, which bool.Parse in Parse
            // reads back.
            link.Add(new XAttribute("removable", XmlConvert.ToString(associationLink.Deletable)));
            // Missing ids are written as empty attributes rather than left out, so every
            // serialized link carries all four attributes.
            link.Add(new XAttribute("uaid", associationLink.Uaid ?? string.Empty));
            link.Add(new XAttribute("uid", associationLink.Id?.Id ?? string.Empty));
            link.Add(new XAttribute("selfurl", associationLink.Id?.UriString ?? string.Empty));
            // ToArray runs the lazy SerializeLinkEnds at once, so a member without a category
            // throws here, before the element is returned.
            link.Add(SerializeLinkEnds(associationLink.AssociationMembers).ToArray());
            return link;
        }

        public IAssociationLink Parse(XElement link)
        {
            var uriString = link.Attribute("selfurl")?.Value;
            // The explicit cast yields null when the attribute is absent, so uaid may be null
            // after parsing.
            var uaid = (string)link.Attribute("uaid");
            var uid = link.Attribute("uid")?.Value;
            var selfLinkIdObject = new IdObject(uriString, uid);

            // Both spellings, removable and removeable, are accepted; parsing fails only when
            // neither is present.
            if (link.Attribute("removable")?.Value == null && link.Attribute("removeable")?.Value == null)
            {
                throw new ArgumentException($"The {"removable"} attibute is not available for {link.Name}.");
            }

            // When both spellings exist, removable wins; bool.Parse throws FormatException for
            // text other than true or false, ignoring case.
            var removableAsString = link.Attribute("removable")?.Value ?? link.Attribute("removeable")?.Value;
            var deletable = bool.Parse(removableAsString);
            // ParseLinkEnds is passed unevaluated, so End elements are read only when the creator
            // enumerates the sequence.
            return associationLinkCreator(ParseLinkEnds(link), selfLinkIdObject, deletable, uaid);
        }

        private static IEnumerable<XElement> SerializeLinkEnds(IEnumerable<IBidirectionalAssociationMember> associationEnds)
        {
            foreach (var associationEnd in associationEnds)
            {
                // A null text form is rejected rather than written as an empty cat attribute.
                var category = EntityTypeConverter.ConvertToString(associationEnd.Category);
                if (category == null)
                {
                    throw new ArgumentException("category is not set for association end " + associationEnd.IdObject.UriString + ".");
                }
                yield return new XElement(
                    XmlNamespace.Configuration + "End",
                    new XAttribute("href", associationEnd.IdObject.UriString),
                    new XAttribute("uid", associationEnd.IdObject.Id),
                    new XAttribute("cat", category),
                    new XAttribute("sortindex", associationEnd.SortIndex ?? string.Empty));
            }
        }

        private IEnumerable<IBidirectionalAssociationMember> ParseLinkEnds(XElement link)
        {
            // Descendants finds End elements at any depth under the link, not only direct
            // children.
            foreach (var end in link.Descendants(XmlNamespace.Configuration + "End"))
            {
                var idObject = new IdObject(end.Attribute("href")?.Value, end.Attribute("uid")?.Value);
                // A null conversion result falls back to EntityType.None.
                var category = (EntityType)(EntityTypeConverter.ConvertFrom(end.Attribute("cat")?.Value) ?? EntityType.None);
                var sortIndex = (string)end.Attribute("sortindex");

                yield return associationMemberCreator(idObject, sortIndex, category);
            }
        }
    }
}
