using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawVersionsParser
    {
        /// <summary>
        /// Check the document with CanParse before calling Parse.
        /// </summary>
        bool CanParse(XDocument document);

        RawVersionsModel Parse(XDocument document);
    }
}
