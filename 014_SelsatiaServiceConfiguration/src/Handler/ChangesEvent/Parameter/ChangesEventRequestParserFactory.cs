namespace Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter
{
    using Handler.Request.Parser;

    public class ChangesEventRequestParserFactory : IChangesEventRequestParserFactory
    {
        public IRequestParser Create()
        {
            return new ChangesEventRequestParser();
        }
    }
}
