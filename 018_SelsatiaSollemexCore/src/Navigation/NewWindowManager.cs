/*
 * Starts a further instance of the running application's executable. With a project id, a start-up
 * project is created from the URI, id and name, and extra navigation requests are appended to it.
 * Its XML form then becomes the command-line argument; without a project id, the process starts
 * with no arguments.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Selsatia.Sollemex.Core.Navigation
{
    /// <summary>Manages the creation of new Application windows</summary>
    [ExcludeFromCodeCoverage]
    public class NewWindowManager : INewWindowManager
    {
        private readonly IProcess process;
        /// <summary>
        /// Factory for the start-up project; it receives the base URI, project id and name exactly
        /// as passed to OpenNewWindow, including nulls.
        /// </summary>
        private readonly Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject;

        public NewWindowManager(Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject, IProcess process)
        {
            this.process = process;
            this.createStartUpProject = createStartUpProject;
        }

        public void OpenNewWindow(
            Uri baseUri = null,
            IIdObject projectId = null,
            string projectName = null,
            params INavigationRequest[] additionalNavigation)
        {
            var procStartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly()?.ManifestModule.FullyQualifiedName)
            {
                WindowStyle = ProcessWindowStyle.Normal
            };

            if (projectId != null)
            {
                var createStartUpProject = this.createStartUpProject(baseUri, projectId, projectName);

                // Extra requests are only appended when the project's request collection is an
                // IList; otherwise, and whenever projectId is null, additionalNavigation has no
                // effect.
                if (createStartUpProject.NavigationRequests is IList<INavigationRequest> navigationRequests)
                {
                    foreach (var navRequest in additionalNavigation)
                    {
                        navigationRequests.Add(navRequest);
                    }
                }

                procStartInfo.Arguments = createStartUpProject.ToXdocument().ToString();
            }

            this.process.Start(procStartInfo);
        }
    }
}
