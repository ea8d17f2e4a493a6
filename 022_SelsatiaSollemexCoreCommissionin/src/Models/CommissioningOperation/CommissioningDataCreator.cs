namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation
{
    using Contracts;
    using Contracts.Commissioning;
    using Core.Commissioning.Interfaces;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Defines the <see cref="CommissioningDataCreator" />.
    /// </summary>
    internal class CommissioningDataCreator : ICommissioningDataCreator
    {
        private readonly IDataExportService dataExportService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommissioningDataCreator"/> class.
        /// </summary>
        /// <param name="exportService">The export service.</param>
        public CommissioningDataCreator(IDataExportService exportService)
        {
            this.dataExportService = exportService;
        }

        /// <inheritdoc />
        public Task<Stream> ExportAsync(GenerationResult result)
        {
            return this.dataExportService.ExportAsync(result?.Urls);
        }
    }
}
