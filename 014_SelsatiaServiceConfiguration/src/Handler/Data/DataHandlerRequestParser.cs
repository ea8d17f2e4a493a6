using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Data
{
    /// <summary>
    /// Reads the query parameter recursive=true of a data request.
    /// </summary>
    public class DataHandlerRequestParser : IRequestParser
    {
        private const string QueryParameterRecursive = "recursive";

        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            bool recursive;
            bool.TryParse(httpRequest.Query.GetValue(QueryParameterRecursive), out recursive);
            return new DataHandlerRequestParameter(httpRequest.Url, recursive);
        }

        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            return true;
        }
    }
}
