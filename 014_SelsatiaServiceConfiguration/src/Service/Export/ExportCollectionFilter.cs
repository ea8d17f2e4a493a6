/*
 * Selects the collections to export by dropping every AssociationCollection and, when UIDs were
 * given at construction, any collection whose Uid matches one of them. The result is a deferred
 * LINQ query.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.Export.Interface;
using ICollection = Selsatia.Service.Configuration.DataModel.ICollection;

namespace Selsatia.Service.Configuration.Service.Export
{
    public class ExportCollectionFilter : IExportCollectionFilter
    {
        private readonly List<string> excludingCollectionUids;

        public ExportCollectionFilter(IEnumerable<string> excludingCollectionUids = null)
        {
            // A null argument leaves the field null, which turns off UID exclusion.
            if(excludingCollectionUids != null)
                this.excludingCollectionUids = excludingCollectionUids.ToList();
        }

        public IEnumerable<ICollection> Filter(IEnumerable<ICollection> collections)
        {
            collections = collections.Where(c => !(c is AssociationCollection));
            if(excludingCollectionUids != null)
                collections = collections.Where(ac => !excludingCollectionUids.Any(auid => auid.Equals(ac.Uid)));

            return collections;
        }
    }
}
