/*
 * Checks whether an entity can be imported into a target collection, and imports it, optionally
 * recursively, returning an ImportResult.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Service.Move
{
    public interface IXmlEntityImportService
    {
        bool CanImport(RestUri entityUrl, RestUri targetCollectionUrl);

        ImportResult Import(RestUri entityUrl, RestUri targetCollectionUrl, bool recursive);
    }
}
