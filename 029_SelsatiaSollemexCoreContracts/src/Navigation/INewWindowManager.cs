namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Opens another application window, optionally with a project and next steps.
    /// </summary>
    public interface INewWindowManager
    {
        /// <summary>
        /// Opens an new window with the specific base url, project and navigation parameter.
        /// </summary>
        /// <param name="baseUri">The optional base url of the sollemex client. Use this only for testing purposes.</param>
        /// <param name="projectId">The project id of the project to open. This is optional for project details only.</param>
        /// <param name="projectName">The name of the  project to open. This is optional for project details only.</param>
        /// <param name="additionalNavigation">The representation about the next step wich should be navigate.</param>
        void OpenNewWindow(Uri baseUri = null, IIdObject projectId = null, string projectName = null, params INavigationRequest[] additionalNavigation);
    }
}
