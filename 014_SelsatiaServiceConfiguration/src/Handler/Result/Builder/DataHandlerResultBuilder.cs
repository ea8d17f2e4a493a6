using Selsatia.Service.Configuration.DataObject;

namespace Selsatia.Service.Configuration.Handler.Result.Builder
{
    /// <summary>
    /// Builds a handler result with a body; the status code defaults to 200.
    /// </summary>
    public class DataHandlerResultBuilder : HandlerResultBuilderBase<DataHandlerResultBuilder>
    {
        private readonly IDataObject data;

        public DataHandlerResultBuilder(IDataObject data)
        {
            this.data = data;
        }

        public DataHandlerResult Build()
        {
            return (DataHandlerResult)this.Fill(new DataHandlerResult(this.data, this.statusCode));
        }
    }
}
