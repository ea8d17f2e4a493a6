using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Data
{
    /// <summary>
    /// The URL a data request addresses, and whether a read returns the whole tree below it.
    /// </summary>
    public class DataHandlerRequestParameter : RequestParameterBase
    {
        public DataHandlerRequestParameter(RestUri url, bool recursive) : base(url)
        {
            Recursive = recursive;
        }

        public bool Recursive { get; private set; }
    }
}
