/*
 * Sends an import stream to the currently selected service's import operation as XML, running one
 * call at a time under a lock and returning the response in an already completed task.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Import
{
    public class DataImportService : IDataImportService
    {
        private readonly ICurrentSelectedServiceProvider serviceProvider;
        private readonly object downloadExportSyncMutex = new object();
        private CancellationTokenSource cancellationTokenSource;

        public DataImportService(ICurrentSelectedServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }
        
        public Task<IServiceResponse> Import(Stream importFile)
        {
            // Post runs synchronously inside the lock, so a second Import waits until the first
            // request returns; each call also swaps in a fresh token source for that request.
            lock (downloadExportSyncMutex)
            {
                cancellationTokenSource = new CancellationTokenSource();

                return Task.FromResult(Post("operations/import", importFile));
            }
        }


        private IServiceResponse Post(string operationUrl, Stream importFile)
        {
            return serviceProvider.Create(
                operationUrl,
                importFile,
                "application/xml",
                cancellationTokenSource,
                Timeout.Infinite);
        }

    }
}
