/*
 * Writes a text report of a project creation result to a file, replacing any existing file. A
 * fixed header line is followed by up to three sections built from the result's Information,
 * Errors and Warnings lists.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Project.Serializer
{
    public class ProjectCreationReportSerializer : IProjectCreationReportSerializer
    {
        private readonly IFileService fileService;

        public ProjectCreationReportSerializer(IFileService fileService)
        {
            this.fileService = fileService;
        }

        public async Task Serialize(string filePath, IProjectCreationResult creationResult)
        {
            VerifyFileDoesNotExist(filePath);

            var stringContent = CreateContent(creationResult.ResultDetails);
            await fileService.WriteTextFile(stringContent, filePath, Encoding.UTF8);
        }

        private void VerifyFileDoesNotExist(string filePath)
        {
            if(fileService.FileExists(filePath))
                fileService.FileDelete(filePath);
        }

        private string CreateContent(IResultDetails details)
        {
            var stringBuilder = new StringBuilder();

            // AppendLine adds the platform newline after the header and after each later line.
            stringBuilder.AppendLine(ProjectCreationReportResource.ReportFileHeader);

            AppendResultDetail(stringBuilder, ProjectCreationReportResource.ReportInformationHeader, details.Information);
            AppendResultDetail(stringBuilder, ProjectCreationReportResource.ReportErrorsHeader, details.Errors);
            AppendResultDetail(stringBuilder, ProjectCreationReportResource.ReportWarningsHeader, details.Warnings);

            return stringBuilder.ToString();
        }

        private void AppendResultDetail(StringBuilder stringBuilder, string header, System.Collections.Generic.IEnumerable<IResultDetail> details)
        {
            // Only entries typed Error are written, whichever list they come from. The array
            // avoids enumerating the filtered query twice.
            var faultyDetails = details.Where(entry => entry.Type == ResultDetailTypeEnum.Error)
                                       .ToArray();

            // A section with no such entries is left out entirely, including its header and blank
            // separator line.
            if (faultyDetails.Any())
            {
                stringBuilder.AppendLine()
                             .AppendLine(header);

                foreach (var detail in faultyDetails)
                    stringBuilder.AppendLine(detail.Content<string>());
            }
        }
    }
}
