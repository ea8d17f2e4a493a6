/*
 * Passes startup handling to the injected online project collection: Execute only forwards to
 * HandleStartUpInformation, so that collection reads whatever startup information there is and
 * acts on it.
 */
namespace Selsatia.Sollemex
{
    using global::Sollemex.LegacyModule.Project.ViewModel;

    /// <summary>
    /// The start up args handler.
    /// </summary>
    public class StartUpArgsHandler
    {
        private readonly IOnlineProjectCollectionViewModel onlineProjectCollection;

        public StartUpArgsHandler(IOnlineProjectCollectionViewModel onlineProjectCollection)
        {
            this.onlineProjectCollection = onlineProjectCollection;
        }

        public void Execute()
        {
            this.onlineProjectCollection.HandleStartUpInformation();
        }
    }
}
