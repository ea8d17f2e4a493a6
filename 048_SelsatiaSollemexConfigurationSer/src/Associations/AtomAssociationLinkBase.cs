/*
 * Base for association links tied to a main collection. The constructor stores the href and
 * collection id together as the link's IdObject and also converts the collection id into a
 * QualifiedName. MainCollectionUri is built from that name and the id's project id on first read,
 * then cached.
 */
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public abstract class AtomAssociationLinkBase : IAtomAssociationLinkBase
    {
        private readonly QualifiedName associationName;
        private readonly IIdObject id;
        private readonly QualifiedName mainCollectionId;
        private string mainCollectionUri;
        private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

        protected AtomAssociationLinkBase(QualifiedName associationName, string mainCollectionId, string href)
        {
            this.id = new IdObject(href, mainCollectionId);
            this.associationName = associationName;
            this.mainCollectionId = (QualifiedName)qualifiedNameConverter.ConvertFrom(mainCollectionId);
        }

        public QualifiedName AssociationName
        {
            get { return this.associationName; }
        }

        public IIdObject Id
        {
            get { return this.id; }
        }

        public QualifiedName MainCollectionId
        {
            get { return this.mainCollectionId; }
        }

        public string MainCollectionUri
        {
            get
            {
                // Null marks the URI as not yet built; the first read fills it and later reads
                // return the stored string.
                if (mainCollectionUri == null)
                {
                    mainCollectionUri = GetMainCollectionUri();
                }

                return mainCollectionUri;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // base.ToString is object's, so the text starts with the runtime type name before the
            // labelled fields.
            sb.AppendLine(base.ToString());
            sb.AppendFormat("Collection Type: {0}", mainCollectionId);
            sb.AppendLine();
            sb.AppendFormat("Id: {0}", Id);
            sb.AppendLine();
            sb.AppendFormat("Association Name: {0}", AssociationName);

            return sb.ToString();
        }

        private string GetMainCollectionUri()
        {
            // The query names the collection by its converted qualified name and roots the base
            // URL at the project taken from the link's own id.
            return "associations/" + qualifiedNameConverter.ConvertToString(MainCollectionId) +
                   "?baseurl=projects/$" + id.GetProjectId();
        }
    }
}
