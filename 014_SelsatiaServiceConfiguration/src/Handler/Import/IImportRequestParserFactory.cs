/*
 * Creates request parsers used for import requests.
 */
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Import
{
    public interface IImportRequestParserFactory
    {
        IRequestParser Create();
    }
}
