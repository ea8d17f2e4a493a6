/*
 * Supplies an IRequestParser for changes-event requests through one parameterless Create.
 */
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter
{
    public interface IChangesEventRequestParserFactory
    {
        IRequestParser Create();
    }
}
