/*
 * Stores associations between entity URLs. Insert links an association URL to a target entity URL
 * with a removable flag and two sort index strings, Delete reports its outcome as a bool, and Get
 * returns one association. GetLinks and GetAllLinks return sequences, the latter looked up by a
 * base URL string and an association id.
 */
using System.Collections.Generic;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Service.Data
{
    public interface IAssociationPersistence
    {
        IAssociation Insert(RestUri associationUrl, RestUri toEntityUrl, bool removable, string sortIndex1, string sortIndex2);

        bool Delete(RestUri requestUri);

        IAssociation Get(RestUri url);

        IEnumerable<IAssociation> GetLinks(RestUri url);

        IEnumerable<IAssociation> GetAllLinks(string baseUrl, string associationUid);
    }
}
