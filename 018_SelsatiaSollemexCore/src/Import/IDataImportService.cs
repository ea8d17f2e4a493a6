using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    ///     Provides the possibility to import kfa-files.
    /// </summary>
    public interface IDataImportService
    {
        #region Public Methods

        /// <summary>
        /// Imports a kfa file into the database.
        /// </summary>
        /// <param name="importFile">The KFA file.</param>
        Task<IServiceResponse> Import(Stream importFile);

        #endregion
    }
}
