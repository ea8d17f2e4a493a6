/*
 * Creates a single association entry for a collection. It asks IdObject for a new id under the
 * given uri and passes that id's uri string, together with the collection type, to the injected
 * entry creator. A collection name given as a string is first converted to a QualifiedName.
 */
using System;
using System.ComponentModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.Tools
{
    public class AssociationService : IAssociationService
    {
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

        private readonly Func<string, QualifiedName, IAssocEntry> createAssocEntry;

        public AssociationService(
            Func<string, QualifiedName, IAssocEntry> createAssocEntry)
        {
            this.createAssocEntry = createAssocEntry;
        }

        public Core.Contracts.Import.IAssocEntry CreateAssociation(QualifiedName collectionType, string collectionUri)
        {
            // Only the uri feeds the new id; the collection type goes solely to the creator.
            var associationIdObject = IdObject.CreateNewId(collectionUri);
            return this.createAssocEntry(associationIdObject.UriString, collectionType);
        }

        public Core.Contracts.Import.IAssocEntry CreateAssociation(string collection, string sourceUri)
        {
            // A null conversion result, or one that is not a QualifiedName, fails the pattern and
            // leads to the ArgumentException below.
            if (QualifiedNameConverter.ConvertFromString(collection) is QualifiedName type)
            {
                return this.CreateAssociation(type, sourceUri);
            }
            else
            {
                throw new System.ArgumentException(collection + " is an unknonw QualifiedName.");
            }
        }
    }
}
