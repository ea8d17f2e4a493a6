/*
 * Writes a commissioning snapshot GUID into a project archive. It opens the given stream as a zip
 * in update mode and adds a gpaproject.gds entry that holds a small XML document.
 */
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    internal class ObvobexProjectStreamPatcher : IObvobexProjectStreamPatcher
    {
        public void AddCommissioningSnapshotGuid(string guid, Stream obvobexProjectStream)
        {
            using (var zip = DotNet45Zip.OpenStatic(obvobexProjectStream, ZipArchiveMode.Update))
            {
                using (var obvobexStream = zip.CreateEntry("gpaproject.gds").Open())
                {
                    // The document is an ObvobexProject root with one Commissioning child whose
                    // Guid attribute holds the guid argument.
                    var root = new XElement("ObvobexProject",
                        new XElement("Commissioning",
                            new XAttribute("Guid", guid)));
                    root.Save(obvobexStream);
                }
            }
        }
    }
}
