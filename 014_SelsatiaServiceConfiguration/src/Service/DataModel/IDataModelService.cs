/*
 * Looks up the data model for a URL and removes one by project id.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;

namespace Selsatia.Service.Configuration.Service.DataModel
{
    public interface IDataModelService
    {
        IDataModel Get(RestUri url);

        void Remove(string projectId);
    }
}
