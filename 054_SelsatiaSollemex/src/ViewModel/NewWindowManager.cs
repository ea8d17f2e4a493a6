/*
 * Starts another instance of the running executable. When a project id is given, the project to
 * open is passed to that instance as an XML command-line argument.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.ViewModel
{
    public class NewWindowManager : INewWindowManager
    {
        private readonly Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject;
        private readonly IProcess process;

        public NewWindowManager(Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject, IProcess process)
        {
            this.process = process;
            this.createStartUpProject = createStartUpProject;
        }

        public void OpenNewWindow(Uri baseUri = null, IIdObject projectId = null, string projectName = null)
        {
            // Uses the file path of the entry assembly's manifest module, so the new process runs
            // the same executable as the current one.
            var processStartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly()?.ManifestModule.FullyQualifiedName)
            {
                WindowStyle = ProcessWindowStyle.Normal
            };
            // With no projectId, the process starts without arguments, and baseUri and projectName
            // are ignored.
            if (projectId != null)
            {
                var startUpProject = createStartUpProject.Invoke(baseUri, projectId, projectName);
                // The start-up project's XDocument is converted to its XML text and passed as the
                // entire argument string.
                processStartInfo.Arguments = startUpProject.ToXdocument().ToString();
            }
            process.Start(processStartInfo);
        }
    }
}
