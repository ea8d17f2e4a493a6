/*
 * Builds association links that point at a main collection, either from a qualified association
 * name and target Uri or from an Atom syndication link; the constructor is private, so the two
 * factories are the only way to create one.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel.Syndication;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class MainCollectionAtomAssociationLink : AtomAssociationLinkBase, IMaincollectionAtomAssociationLink
    {
        private MainCollectionAtomAssociationLink(QualifiedName associationName, string mainCollectionId, Uri href): base(associationName, mainCollectionId,href)
        {
        }

        public static IMaincollectionAtomAssociationLink Create(QualifiedName associationName, Uri href)
        {
            var converter = TypeDescriptor.GetConverter(typeof (QualifiedName));
            // Here the main collection id is just the association name in its string form, as
            // produced by the type converter.
            var mainCollectionId = (string) converter.ConvertTo(associationName, typeof (string));
            return new MainCollectionAtomAssociationLink(associationName, mainCollectionId, href);
        }

        public static MainCollectionAtomAssociationLink Create(SyndicationLink link)
        {
            var maincollectionqname = link.AttributeExtensions.FirstOrDefault(at => at.Key.Name == "qname").Value;
            // In this factory the id comes from the uaid attribute, independent of the qname one;
            // a missing attribute gives a null value.
            var mainCollectionUid = link.AttributeExtensions.FirstOrDefault(at => at.Key.Name == "uaid").Value;;

            var associationName = (QualifiedName) TypeDescriptor.GetConverter(typeof (QualifiedName)).ConvertFrom(maincollectionqname);

            return new MainCollectionAtomAssociationLink(associationName, mainCollectionUid, link.Uri);
        }
    }
}
