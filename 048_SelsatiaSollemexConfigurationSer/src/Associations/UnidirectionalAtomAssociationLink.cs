/*
 * An atom association link that also records the entity category of its target. Create builds one
 * from a syndication link, taking its qualified name, uri, Uaid and category.
 */
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class UnidirectionalAtomAssociationLink : AtomAssociationLinkBase,IUnidirectionalAtomAssociationLink
    {
        /// <summary>
        /// The base receives the main collection id before href, the reverse of this constructor's
        /// parameter order.
        /// </summary>
        public UnidirectionalAtomAssociationLink(QualifiedName associationName, string href, string mainCollectionId, EntityType targetCategory) : base(associationName, mainCollectionId, href)
        {
            TargetCategory = targetCategory;
        }

        public EntityType TargetCategory { get; }

        public static UnidirectionalAtomAssociationLink Create(SimpleSyndicationLink link)
        {
            return new UnidirectionalAtomAssociationLink(link.Qname, link.Uri, link.Uaid, link.Cat);
        }

        /// <summary>
        /// Base text, then a TargetCategory line, each ending in a line break.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            sb.AppendFormat("TargetCategory: {0}", TargetCategory);
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
