using Selsatia.Service.Configuration.DataObject;

namespace Selsatia.Service.Configuration.Handler.Result
{
    /// <summary>
    /// A handler result with a body, written by the controller from its data object.
    /// </summary>
    public class DataHandlerResult : HandlerResult
    {
        public DataHandlerResult(IDataObject data, int statusCode) : base(statusCode)
        {
            this.Data = data;
        }

        public IDataObject Data { get; private set; }
    }
}
