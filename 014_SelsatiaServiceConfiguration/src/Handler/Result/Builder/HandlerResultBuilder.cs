namespace Selsatia.Service.Configuration.Handler.Result.Builder
{
    /// <summary>
    /// Builds a handler result without a body; the status code defaults to 200.
    /// </summary>
    public class HandlerResultBuilder : HandlerResultBuilderBase<HandlerResultBuilder>
    {
        public HandlerResult Build()
        {
            return this.Fill(new HandlerResult(this.message, this.statusCode));
        }
    }
}
