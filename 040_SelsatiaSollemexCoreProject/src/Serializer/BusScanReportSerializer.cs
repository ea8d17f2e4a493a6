/*
 * Writes a plain-text report of bus scan entries to a file, deleting any existing file first and
 * writing the text as UTF-8. The report comes from a resource template. Its placeholders {0} to
 * {6} are filled with localized headers, and {7} is filled with one row per entry, each row built
 * from a second template.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using ResxSollemex = Selsatia.Sollemex.NotTranslatedResources.Resources;

namespace Selsatia.Sollemex.Core.Project.Serializer
{
    public class BusScanReportSerializer : IBusScanReportSerializer
    {
        private readonly IFileService fileService;



        public BusScanReportSerializer(IFileService fileService)
        {
            this.fileService = fileService;
        }

        public async Task Serialize(string filePath, IEnumerable<IBusScanReportEntry> failedEntries)
        {
            // An existing file at the path is deleted, not kept, before the new content is
            // written.
            VerifyFileDoesNotExist(filePath);

            var stringContent = CreateContent(failedEntries);

            await fileService.WriteTextFile(stringContent, filePath, Encoding.UTF8);
        }

        private void VerifyFileDoesNotExist(string filePath)
        {
            if (fileService.FileExists(filePath))
                fileService.FileDelete(filePath);
        }

        private string CreateContent(IEnumerable<IBusScanReportEntry> failedEntries)
        {
            // StringBuilder.Replace swaps every occurrence of a placeholder, not just the first.
            var stringBuilder = new StringBuilder(ResxSollemex.BusScanReportAsText);

            stringBuilder.Replace("{0}", Resources.Resources.ToolNameWithSelsatia);
            stringBuilder.Replace("{1}", Resources.Resources.BusScanReportHeader);
            stringBuilder.Replace("{2}", Resources.Resources.BsuScanReportAddressHeader);
            stringBuilder.Replace("{3}", Resources.Resources.BusScanReportLineHeader);
            stringBuilder.Replace("{4}", Resources.Resources.BusScanReportRemarkHeader);
            stringBuilder.Replace("{5}", Resources.Resources.BusScanReportTypeHeader);
            stringBuilder.Replace("{6}", Resources.Resources.BusScanReportVersionHeader);

            // The rows go in last, so text inside an entry that looks like {0} to {6} is not
            // replaced with a header.
            stringBuilder.Replace("{7}", CreateResult(failedEntries));

            return stringBuilder.ToString();
        }

        private string CreateResult(IEnumerable<IBusScanReportEntry> failedEntries)
        {
            var result = new StringBuilder();

            // Each row ends with CRLF. An empty sequence gives an empty string, which simply
            // removes {7}.
            foreach (var nextEntry in failedEntries.Select(CreateEntryRow))
                result.Append(nextEntry)
                      .Append("\r\n");

            return result.ToString();
        }

        private string CreateEntryRow(IBusScanReportEntry unsupportedEntry)
        {
            var stringBuilder = new StringBuilder(ResxSollemex.BusScanRowTemplateAsText);

            // Entry fields are inserted as they are, and a null field makes Replace remove the
            // placeholder.
            stringBuilder.Replace("{0}", unsupportedEntry.BusAddress);
            stringBuilder.Replace("{1}", unsupportedEntry.Line);
            stringBuilder.Replace("{2}", GetEntryRemark(unsupportedEntry));
            stringBuilder.Replace("{3}", unsupportedEntry.TypeName);
            stringBuilder.Replace("{4}", unsupportedEntry.Version);

            return stringBuilder.ToString();
        }

        private string GetEntryRemark(IBusScanReportEntry unsupportedEntry)
        {
            // The entry counts as offline only when both TypeName and Version are blank or
            // whitespace. For example, an empty TypeName with Version "1.0" still counts as
            // unsupported.
            if (string.IsNullOrWhiteSpace(unsupportedEntry.TypeName) && string.IsNullOrWhiteSpace(unsupportedEntry.Version))
            {
                return Resources.Resources.BusScanReportRemarkOffline;
            }

            return Resources.Resources.BusScanReportRemarkUnsupported;
        }
    }
}
