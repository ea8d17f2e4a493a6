/*
 * Asks the current service provider to run the clear-undo-stack operation for one project. The
 * response of Create is discarded.
 */
using System.IO;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.UndoRedo
{
    public class ClearUndoStackOperation : IClearUndoStackOperation
    {
        private readonly ICurrentSelectedServiceProvider serviceProvider;

        public ClearUndoStackOperation(ICurrentSelectedServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public void Execute(string projectId)
        {
            // projectId is appended as given, so it must already be usable in a query string.
            var operationLink = "operations/clearundostack?projectid=" + projectId;
            serviceProvider.Create(operationLink);
        }
    }
}
