/*
 * Creates ADO.NET insert commands for XML entities, associations and binary file data. Entity and
 * association columns are passed as plain strings and dates. The binary command instead takes
 * entity keys, a Uri and a content stream.
 */
using System.Data;
using System.IO;

namespace Selsatia.BaseSystem.Data.Reconstruction
{
    public interface IReconstructionRepositoryCommandCreator
    {
        IDbCommand CreateEntityInsertCommand(string id, string url, string parendid, string collectionuid,
            System.DateTime created, System.DateTime lastmodified,
            string xml);

        IDbCommand CreateAssociationInsertCommand(string id, string url, string id1, string id2, string associationuid, string removable,
            string sortIndex1,string sortIndex2);

        IDbCommand CreateInsertBinaryDataCommand(EntityKey id, System.Uri url, EntityKey parentId, string collectionUid, Stream content,
            System.DateTime created, System.DateTime lastmodified);
    }
}
