namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    using System.Threading.Tasks;

    /// <summary>
    /// Duplicates the and updatese connected Devices
    /// </summary>
    public interface IProjectDuplicateService
    {
        /// <summary>
        /// Duplicates the project and updates the connected device
        /// </summary>
        /// <param name="projectModel">model to duplicate</param>
        /// <param name="updateDevice">true if download to connected device</param>
        /// <param name="duplicateAsNew">Duplicate project either as new or as copy</param>
        /// <returns></returns>
        Task<IProjectImportResult> Execute(IProjectModel projectModel, bool updateDevice = false, bool duplicateAsNew = false);
    }
}
