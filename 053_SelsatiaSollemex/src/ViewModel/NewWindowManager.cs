using System;
using System.Diagnostics;
using System.Reflection;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ViewModel
{
    public class NewWindowManager : INewWindowManager
    {
        /// <summary>
        /// Factory that builds the start-up description handed to the new process; all three
        /// arguments may be null.
        /// </summary>
        private readonly Func<Uri, IIdObject, string, IGptStartUpProject> createStartUpProject;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewWindowManager"/> class.
        /// </summary>
        public NewWindowManager(Func<Uri, IIdObject, string, IGptStartUpProject> createStartUpProject)
        {
            this.createStartUpProject = createStartUpProject;
        }

        /// <summary>
        /// Opens the new window.
        /// </summary>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="projectName">Name of the device project.</param>
        public void OpenNewWindow(Uri baseUri = null, IIdObject projectId = null, string projectName = null)
        {
            // Reused by nothing else and not disposed; the started program runs independently of
            // this one.
            var proc = new Process();
            //Assembly.GetEntryAssembly() get a very special entry: the executable .exe
            var entryAssembly = Assembly.GetEntryAssembly();

            //create the process
            if (entryAssembly != null)
            {
                // The entry assembly's module path points to the running executable, so the same
                // program is started again.
                var processStartInfo = new ProcessStartInfo(entryAssembly.ManifestModule.FullyQualifiedName);

                IGptStartUpProject startUpProject = createStartUpProject(baseUri, projectId, projectName);

                // The whole start-up project is passed as a single XML string on the command line,
                // which the new instance parses back.
                processStartInfo.Arguments = startUpProject.ToXdocument().ToString();
                processStartInfo.WindowStyle = ProcessWindowStyle.Normal;

                proc.StartInfo = processStartInfo;
                proc.Start();
            }
        }
    }
}
