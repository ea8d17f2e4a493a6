/*
 * Access point for the alarm system configuration files. GetTableOfContent returns the table of
 * contents, and GetAs2ConfigFile returns the file for one of its entries. CreateConfigFileModel
 * wraps an as2 config XDocument in a FileModel, which CreateConfigFile accepts.
 * CreateTableOfContent turns a table into a FileModel, and UpdateTableOfContent takes a new
 * version.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Model;
    using System.Xml.Linq;

    public interface IAlarmSystemDataService
    {
        void CreateConfigFile(FileModel fileModel);

        FileModel CreateConfigFileModel(XDocument as2ConfigDoc);

        FileModel CreateTableOfContent(TableOfContent tableOfContent);

        IApplicationModel GetAlarmApplicationModel();

        FileModel GetAs2ConfigFile(TocEntry tocEntry);

        TableOfContent GetTableOfContent();

        /// <summary>
        /// Updates the table of content file.
        /// <param name="tableOfContent">New version of table of content.</param>
        /// </summary>
        void UpdateTableOfContent(TableOfContent tableOfContent);
    }
}
