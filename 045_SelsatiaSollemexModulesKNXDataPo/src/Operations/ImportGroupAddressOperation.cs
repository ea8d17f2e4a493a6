/*
 * Uploads a group-address XML file to the configuration service and applies the service's response
 * to the object cache. Import opens the file read-only, builds a request URI from the file name
 * and from the group-address collection URI of the current project part, and sends the stream as
 * application/xml. The response is wrapped in a GroupAddressImportResult. ContinueWith unwraps it,
 * applies it through the cache and then shows the top-region notification.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Universal.Types;
using IEventAggregator = Prism.Events.IEventAggregator;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Operations
{
    using System;
    using System.IO;

    public class ImportGroupAddressOperation : ImportOperationBase, IImportGroupAddressOperation
    {
        private readonly IKnxProjectPartService knxProjectPartService;
        private IObjectCacheFacade objectCache;

        public ImportGroupAddressOperation(IServiceConnector service, IKnxProjectPartService knxProjectPartService,
            IRequestCancellationToken requestCancellationToken, IObjectCacheFacade objectCache,
            IAsynchronousWorker asynchronousWorker, IEventAggregator eventAggregator)
            : base(service, requestCancellationToken, asynchronousWorker, eventAggregator, Resources.ImportGroupAddressInfoMessage)
        {
            this.knxProjectPartService = knxProjectPartService;
            this.objectCache = objectCache;
        }

        protected override IImportResult Import()
        {
            IServiceResponse response;

            // The stream is disposed only after ExecuteServiceRequest returns, so the request must
            // finish reading the file inside this block.
            using (var fileStream = File.Open(FilePath, FileMode.Open, FileAccess.Read))
            {
                string sourceFileName = Path.GetFileName(FilePath);
                // The target collection for the imported addresses is the group-address child
                // collection of whichever project part the service currently holds. It is sent as
                // the importurl query value.
                string msvUri = knxProjectPartService.ProjectPart.GetChildCollectionUri(QualifiedName.GroupAddress);
                // Both values are URL-encoded, so a file name with characters such as & or spaces
                // reaches the service intact.
                string requestUri = string.Format("operations/ImportGroupAddresses?filename={0}&importurl={1}", Uri.EscapeDataString(sourceFileName), Uri.EscapeDataString(msvUri));
                response = ExecuteServiceRequest(requestUri, fileStream, "application/xml");
            }

            return new GroupAddressImportResult(response);
        }

        protected override void ContinueWith(IImportResult result)
        {
            // The as-cast turns any other result type into null. In that case the cache update is
            // skipped, but the notification below is still shown.
            var groupAddressImportResult = result as GroupAddressImportResult;
            if (groupAddressImportResult != null)
            {
                objectCache.ExecuteServiceRequest(groupAddressImportResult.Response);
            }

            // The notification runs whether or not a response was applied.
            ShowNotificationInTopRegion();
        }
    }
}
