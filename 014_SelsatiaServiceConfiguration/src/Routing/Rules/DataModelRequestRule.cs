using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Routing.Rules
{
    /// <summary>
    /// Takes a request whose URL the data model of its project knows as a collection of one kind.
    /// </summary>
    public abstract class DataModelRequestRule : IRule
    {
        private readonly IDataModelService dataModelService;

        protected DataModelRequestRule(IDataModelService dataModelService)
        {
            this.dataModelService = dataModelService;
        }

        public string Name => this.GetType().Name;

        public bool Match(IHttpRequest httpRequest)
        {
            var dataModel = this.dataModelService.Get(httpRequest.Url);
            return dataModel != null && this.Match(dataModel, httpRequest.Url.ToString());
        }

        protected abstract bool Match(IDataModel dataModel, string url);
    }

    public class EntityCollectionRequestRule : DataModelRequestRule
    {
        public EntityCollectionRequestRule(IDataModelService dataModelService) : base(dataModelService)
        {
        }

        protected override bool Match(IDataModel dataModel, string url) => dataModel.MatchEntityCollection(url);
    }

    public class AssociationCollectionRequestRule : DataModelRequestRule
    {
        public AssociationCollectionRequestRule(IDataModelService dataModelService) : base(dataModelService)
        {
        }

        protected override bool Match(IDataModel dataModel, string url) => dataModel.MatchAssociationCollection(url);
    }

    public class FileCollectionRequestRule : DataModelRequestRule
    {
        public FileCollectionRequestRule(IDataModelService dataModelService) : base(dataModelService)
        {
        }

        protected override bool Match(IDataModel dataModel, string url) => dataModel.MatchFileCollection(url);
    }
}
