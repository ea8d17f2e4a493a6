/*
 * Reads the start-up arguments as one ';'-joined string, splits them, and acts on two of them: the
 * first one containing "obvobex" is opened as a file and imported, and the first one containing
 * "IObvobexStartUpProject" is parsed as XML and turned by a factory into the buffered start-up
 * project. Any exception from either step is logged and swallowed. The workbench then always
 * receives the buffer's OpenProject, except when every argument is empty, in which case Execute
 * returns before doing anything.
 */
namespace Selsatia.Sollemex
{
    #region

    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    using Core.Contracts;
    using Core.Contracts.Projects.Operations;

    using log4net;

    using Universal;
    using Universal.Interfaces;
    using Universal.Logging;

    #endregion

    public class StartUpArgsHandler : IStartUpArgsHandler
    {
        private readonly IWorkbenchViewModel projectCollection;

        private readonly IStartUpArgsProvider provider;

        private readonly IProjectImportOperation projectImportOperation;

        private readonly IStartUpValuesBuffer startUpValuesBuffer;

        /// <summary>
        /// Factory that builds the start-up project from the XML root element.
        /// </summary>
        private readonly Func<XElement, IObvobexStartUpProject> createObvobexStartupProject;

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public StartUpArgsHandler(
            IWorkbenchViewModel projectCollection,
            IStartUpArgsProvider provider,
            IProjectImportOperation projectImportOperation,
            IStartUpValuesBuffer startUpValuesBuffer, Func<XElement,IObvobexStartUpProject> createObvobexStartupProject)
        {
            this.createObvobexStartupProject = createObvobexStartupProject;
            this.startUpValuesBuffer = startUpValuesBuffer;
            this.projectCollection = projectCollection;
            this.provider = provider;
            this.projectImportOperation = projectImportOperation;
        }

        public void Execute()
        {
            string cmdArgs = this.provider.GetStartUpArgsAsString(';');
            // Splitting on the same separator recovers the arguments; a ';' inside an argument
            // splits that argument too, e.g. "a;b" gives "a" and "b".
            string[] separatedSingleCmdArgs = cmdArgs.Split(';');

            // An empty string splits into one empty element, so it also returns here and
            // HandleStartUpInformation is not called.
            if (separatedSingleCmdArgs.All(string.IsNullOrEmpty))
            {
                return;
            }

            // Case-sensitive substring match. The first argument that contains "obvobex" anywhere is
            // taken as the file path.
            string fromCmdProjectPath = separatedSingleCmdArgs.FirstOrDefault(path => path.Contains("obvobex"));
            // Recognised by containing the text "IObvobexStartUpProject", the interface's simple name.
            string fromCmdStartupProject = separatedSingleCmdArgs.FirstOrDefault(arg => arg.Contains(typeof(IObvobexStartUpProject).Name));

            try
            {
                if (!string.IsNullOrEmpty(fromCmdProjectPath))
                {
                    // FileMode.Open throws if the file is missing; that exception is caught below
                    // and the XML step is then skipped.
                    using (FileStream stream = new FileStream(fromCmdProjectPath, FileMode.Open, FileAccess.Read))
                    using (MouseCursor.Create())
                    {
                        this.projectImportOperation.Execute(stream);
                    }
                }

                // Checked independently of the path, so both steps can run: first the import, then
                // the start-up project.
                if (!string.IsNullOrEmpty(fromCmdStartupProject))
                {
                    // Parses only the matched argument. Its root
                    // element must be named "IObvobexStartUpProject".
                    XDocument startupXml = XDocument.Parse(fromCmdStartupProject);
                    // Element returns null when the root has a different name, and the factory
                    // then receives null.
                    this.startUpValuesBuffer.OpenProject = createObvobexStartupProject.Invoke(startupXml.Element(typeof(IObvobexStartUpProject).Name));
                }
            }
            catch (Exception exception)
            {
                Log.Error("Unable to evaluate the Args. - StartUp Project failed.", exception);
            }

            // Runs even after a logged failure, passing whatever OpenProject the buffer already
            // holds.
            this.projectCollection.HandleStartUpInformation(this.startUpValuesBuffer.OpenProject);
        }
    } 
}
