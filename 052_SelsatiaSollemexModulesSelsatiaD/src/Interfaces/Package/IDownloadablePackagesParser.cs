/*
 * Release parser that reads the downloadable packages listed in an XML document given as an
 * XDocument.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDownloadablePackagesParser : IReleaseParser
    {
        IEnumerable<IDownloadablePackage> Parse(XDocument document);
    }
}
