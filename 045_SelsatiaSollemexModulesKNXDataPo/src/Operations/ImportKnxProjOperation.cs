/*
 * Imports a KNX project file through the injected importer and reports the outcome to the user.
 * Import delegates to the importer and, when the result says nothing changed, replaces the
 * finished message with a dedicated one. ContinueWith shows the notification first. It then opens
 * a modal warning when some data point names were left unchanged because of duplicated data
 * points.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Modules.KNXDataPoint.View;
using System.Windows;
using IEventAggregator = Prism.Events.IEventAggregator;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Operations
{
    public class ImportKnxProjOperation : ImportOperationBase, IImportKnxProjOperation
    {
        private readonly IKnxProjImport knxProjImport;

        public ImportKnxProjOperation(IServiceConnector service, IRequestCancellationToken requestCancellationToken,
            IAsynchronousWorker asynchronousWorker, IKnxProjImport knxProjImport, IEventAggregator eventAggregator)
            : base(service, requestCancellationToken, asynchronousWorker, eventAggregator, Resources.ImportKnxProjInfoMessage)
        {
            this.knxProjImport = knxProjImport;
        }

        protected override IImportResult Import()
        {
            // The as-cast yields null if the importer returns any other result type, and that null
            // is what Import returns.
            var result = knxProjImport.Execute(FilePath) as KnxProjImportResult;

            // A null result or one with changes leaves ImportFinishedInfoMessage as it was.
            if (result != null && !result.AnythingChanged())
            {
                ImportFinishedInfoMessage = Resources.ImportKnxProjResultMessage;
            }

            return result;
        }

        protected override void ContinueWith(IImportResult result)
        {
            ShowNotificationInTopRegion();

            // The direct cast assumes the result came from this class's Import as a
            // KnxProjImportResult.
            var knxResult = (KnxProjImportResult)result;
            if (knxResult.DataPointNamesNotChangedBecauseOfDuplicatedDataPoints > 0)
            {
                var window = new ImportWarning(knxResult.DataPointNamesNotChangedBecauseOfDuplicatedDataPoints);
                // Setting the main window as owner ties the dialog to it. ShowDialog then blocks
                // here until the user closes the warning.
                window.Owner = Application.Current.MainWindow;
                window.ShowDialog();
            }
        }
    }
}
