using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Import
{
    /// <summary>
    /// The name of the file an import came from.
    /// </summary>
    public class ImportRequestParameter : RequestParameterBase
    {
        public ImportRequestParameter(RestUri url, string fileName) : base(url)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
