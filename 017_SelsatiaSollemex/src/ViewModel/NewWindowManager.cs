/*
 * Starts another instance of the running executable, passing as its command-line arguments the XML
 * of a start-up project built by the injected factory from the optional base URI, project id and
 * name.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Project.StartUp;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ViewModel
{
    public class NewWindowManager : INewWindowManager
    {
        private readonly Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject;

        public NewWindowManager(Func<Uri, IIdObject, string, IObvobexStartUpProject> createStartUpProject)
        {
            this.createStartUpProject = createStartUpProject;
        }

        public void OpenNewWindow(Uri baseUri = null, IIdObject projectId = null, string projectName = null)
        {
            var process = new Process();
            Assembly assembly = Assembly.GetEntryAssembly();
            // With no entry assembly, such as when called from unmanaged code, nothing is started
            // and the method returns silently.
            if (assembly != null)
            {
                // The manifest module's full path is the executable file to launch.
                var startInfo = new ProcessStartInfo(assembly.ManifestModule.FullyQualifiedName);
                IObvobexStartUpProject startUpProject = createStartUpProject(baseUri, projectId, projectName);
                startInfo.Arguments = startUpProject.ToXdocument().ToString();
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                process.StartInfo = startInfo;
                process.Start();
            }
        }
    }
}
