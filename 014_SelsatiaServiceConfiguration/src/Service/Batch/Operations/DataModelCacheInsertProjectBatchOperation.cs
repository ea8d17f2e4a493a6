/*
 * Treats a text entry as a project's data model XML and finds its first RestDataModel element in
 * the configuration namespace. The model loaded from that element is stored in the data model
 * cache under the entry's project id. Nothing is written through the data context and no events
 * are added.
 */
using System.Linq;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Service.Batch.Operations
{
    public class DataModelCacheInsertProjectBatchOperation : IBatchOperation
    {
        private readonly IDataModelCache dataModelCache;
        private readonly IDataModelFactory dataModelFactory;

        public DataModelCacheInsertProjectBatchOperation(IDataModelCache dataModelCache, IDataModelFactory dataModelFactory)
        {
            this.dataModelCache = dataModelCache;
            this.dataModelFactory = dataModelFactory;
        }

        public void Execute(IEntry entry, IDataContext dataContext)
        {
            // Passing null is harmless because the three-argument overload never uses the event
            // collection.
            this.Execute(entry, dataContext, null);
        }

        public void Execute(IEntry entry, IDataContext dataContext, IEventCollection eventCollection)
        {
            // Throws if the entry is not text, if the content is not well-formed XML, or if no
            // RestDataModel element is found; Descendants skips the root, so a root that is itself
            // RestDataModel does not match.
            ITextEntry textEntry = (ITextEntry)entry;
            XElement dataModelXml = XElement.Parse(textEntry.Content);
            XElement restRoot = dataModelXml
                .Descendants()
                .First(d => d.Name == Definitions.ConfigurationXmlNamespace + "RestDataModel");

            this.dataModelCache.Add(entry.Url.ProjectId, this.dataModelFactory.Load(restRoot));
        }
    }
}
