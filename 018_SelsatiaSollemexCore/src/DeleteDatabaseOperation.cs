using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core
{
    /// <summary>
    /// Component to perform a "reset" of the service.
    /// </summary>
    public class DeleteDatabaseOperation : IDeleteDatabaseOperation
    {
        private const string DeleteUriPart = "/test/database";

        private readonly ICurrentSelectedServiceProvider service;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>Initializes a new instance of the <see cref="DeleteDatabaseOperation" /> class.</summary>
        /// <param name="service">The service.</param>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        public DeleteDatabaseOperation(ICurrentSelectedServiceProvider service,
            INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.service = service;
        }

        /// <summary>Executes the operation.</summary>
        public void Execute()
        {
            // Deletes the service database first; navigation only follows if the delete returns
            // without throwing, so a failed reset leaves the current view in place.
            service.SimpleDelete(DeleteUriPart);
            // Returns to the user project list with no selected object, because any previously
            // open project no longer exists after the reset.
            navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", (IIdObject)null, true);
        }
    }
}
