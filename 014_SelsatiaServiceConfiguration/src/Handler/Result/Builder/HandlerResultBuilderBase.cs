using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Handler.Result.Builder
{
    /// <summary>
    /// The settings both result builders share.
    /// </summary>
    public abstract class HandlerResultBuilderBase<TBuilder> where TBuilder : HandlerResultBuilderBase<TBuilder>
    {
        protected int statusCode = HandlerResult.StatusOk;
        protected string message;
        private readonly IDictionary<string, string> headers = new Dictionary<string, string>();

        public TBuilder WithStatusCode(int value)
        {
            this.statusCode = value;
            return (TBuilder)this;
        }

        public TBuilder WithMessage(string value)
        {
            this.message = value;
            return (TBuilder)this;
        }

        public TBuilder WithHeader(string name, string value)
        {
            this.headers[name] = value;
            return (TBuilder)this;
        }

        public TBuilder WithLocationHeader(string location)
        {
            return this.WithHeader("Location", location);
        }

        protected HandlerResult Fill(HandlerResult result)
        {
            result.Message = this.message;
            foreach (var header in this.headers)
            {
                result.AdditionalHeaders[header.Key] = header.Value;
            }
            return result;
        }
    }
}
