/*
 * Extends the data model service so it also holds models keyed by project id; callers can add to
 * it, list it through Cache, or clear it.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.DataModel;

namespace Selsatia.Service.Configuration.Service.DataModel
{
    public interface IDataModelCache : IDataModelService
    {
        IEnumerable<KeyValuePair<string, IDataModel>> Cache { get; }

        void Add(string projectId, IDataModel dataModel);

        void Clear();
    }
}
