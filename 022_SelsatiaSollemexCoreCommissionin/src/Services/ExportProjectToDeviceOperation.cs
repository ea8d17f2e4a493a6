/*
 * Pushes the currently opened project to a device. The project is exported to a stream and copied
 * into memory. That copy is passed through the commissioning crypto service's Decrypt, and the
 * resulting stream is sent with SaveProject over the device's pooled connection. The connection's
 * command result is returned unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    using IExportProjectToDeviceOperation = Selsatia.Sollemex.Core.Contracts.Commissioning.IExportProjectToDeviceOperation;

    internal class ExportProjectToDeviceOperation : IExportProjectToDeviceOperation
    {
        private readonly IProjectExportService projectExportService;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly ICommissioningCryptoService cryptoService;

        public ExportProjectToDeviceOperation(
            IProjectExportService projectExportService,
            ICurrentProjectProvider projectProvider,
            IStatefulConnectionPool statefulConnectionPool,
            ICommissioningCryptoService cryptoService)
        {
            this.projectExportService = projectExportService;
            this.projectProvider = projectProvider;
            connectionPool = statefulConnectionPool;
            this.cryptoService = cryptoService;
        }

        public async Task<IConnectionCommandResult<HttpClientResult>> SaveProject(
            IPhysicalDeviceModel item,
            CancellationToken cancellationToken)
        {
            // The export has to finish first, because Decrypt works on the exported bytes.
            var exportStream = await projectExportService.ExportStreamAsync(projectProvider.GetCurrentOpenedProject())
                .ConfigureAwait(false);
            // With no crypto service, cryptoResult and stream are both null, and that null stream
            // is still handed to SaveProject.
            var cryptoResult = cryptoService?.Decrypt(exportStream?.ToMemoryStream());
            var stream = cryptoResult?.GetResultStream();
            // The connection is looked up in the pool by DeviceId and receives the cancellation
            // token; the export and decryption steps above do not take that token.
            var result = await connectionPool
                .GetConnection(item.DeviceId)
                .SaveProject(item, stream, cancellationToken).ConfigureAwait(false);
            return result;
        }
    }
}
