namespace Selsatia.Service.Configuration.Handler.ClearUndoStack
{
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;

    /// <summary>
    /// Reads the query parameter projectid of operations/clearundostack.
    /// </summary>
    public class ClearUndoStackRequestParser : IRequestParser
    {
        private const string QueryParameterProjectId = "projectid";

        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            return new ClearUndoStackParameter(httpRequest.Url, httpRequest.Query.GetValue(QueryParameterProjectId));
        }

        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            return !string.IsNullOrEmpty(httpRequest.Query.GetValue(QueryParameterProjectId));
        }
    }
}
