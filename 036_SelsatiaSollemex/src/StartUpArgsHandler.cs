/*
 * Acts on launch arguments at start-up. The provider's arguments are joined with ';' and split
 * again, an existing .obvobex file among them is imported, and an argument holding start-up
 * project XML becomes the buffered open project. An exception from the import or the XML parsing
 * is logged, and the run still ends by passing the buffer's OpenProject to the workbench. A nested
 * decorator wraps another handler in a disposable suppressor for assistant navigation state.
 */
namespace Selsatia.Sollemex
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    /// <summary>
    /// Reads the launch arguments, imports an existing .obvobex file and parses a startup project, then
    /// always passes the buffered open project to the workbench.
    /// </summary>
    public class StartUpArgsHandler : IStartUpArgsHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StartUpArgsHandler));
        private readonly IWorkbenchViewModel projectCollection;
        private readonly IStartUpArgsProvider provider;
        private readonly Lazy<IProjectImportOperation> projectImportOperation;
        private readonly IStartUpValuesBuffer startUpValuesBuffer;
        private readonly Func<XElement, IObvobexStartUpProject> createObvobexStartupProject;

        public StartUpArgsHandler(IWorkbenchViewModel projectCollection, IStartUpArgsProvider provider, Lazy<IProjectImportOperation> projectImportOperation, IStartUpValuesBuffer startUpValuesBuffer, Func<XElement, IObvobexStartUpProject> createObvobexStartupProject)
        {
            this.createObvobexStartupProject = createObvobexStartupProject;
            this.startUpValuesBuffer = startUpValuesBuffer;
            this.projectCollection = projectCollection;
            this.provider = provider;
            this.projectImportOperation = projectImportOperation;
        }

        public async Task Execute()
        {
            var args = this.provider.GetStartUpArgsAsString(';');
            var arguments = args.Split(';');

            // Example: an empty argument string splits into one empty element, so Execute returns
            // here and HandleStartUpInformation is not called.
            if (arguments.All(string.IsNullOrEmpty))
            {
                return;
            }

            // The first argument that contains ".obvobex" and names an existing file; null when there
            // is none.
            var filePath = GetExistingPath(arguments);

            // An argument is treated as startup project XML when it contains the text
            // "IObvobexStartUpProject".
            var kfptPath = arguments.FirstOrDefault(arg => arg.Contains(nameof (IObvobexStartUpProject)));

            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The import operation is resolved from the Lazy only when such a file exists,
                    // and the stream stays open until the awaited import finishes.
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        using (MouseCursor.Create(null))
                        {
                            // ConfigureAwait(true) resumes on the captured context, so the buffer
                            // and workbench calls that follow run where Execute started.
                            await this.projectImportOperation.Value.Execute(fs, null, false, null)
                                .ConfigureAwait(true);
                        }
                    }
                }

                // This step runs after the import and is skipped when the import threw.
                if (!string.IsNullOrEmpty(kfptPath))
                {
                    // Only the matching argument is parsed, not the whole joined argument string.
                    var parseKFPT = XDocument.Parse(kfptPath);

                    this.startUpValuesBuffer.OpenProject = this.createObvobexStartupProject.Invoke(parseKFPT.Element(nameof(IObvobexStartUpProject)));
                }
            }
            catch (Exception e)
            {
                Log.Error("Unable to evaluate the Args. - StartUp Project failed.", e);
            }

            // Runs after success and after a logged failure alike, passing whatever value the
            // buffer holds at that point.
            this.projectCollection.HandleStartUpInformation(this.startUpValuesBuffer.OpenProject);
        }

        private static string GetExistingPath(string[] arguments)
        {
            // The text filter is applied first, and File.Exists is then called on each candidate;
            // File.Exists returns false for a malformed path rather than throwing.
            return arguments.Where(path => path.Contains(".obvobex")).FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Decorator that creates a new suppressor for each Execute call and disposes it once the
        /// wrapped handler finishes, whether it completes or throws.
        /// </summary>
        internal class StartUpArgsHandlerWithoutAssistantStatePersistence : IStartUpArgsHandler
        {
            private readonly Func<IAssistantNavigationState> createSuppressor;
            private readonly IStartUpArgsHandler decorated;

            public StartUpArgsHandlerWithoutAssistantStatePersistence(IStartUpArgsHandler decorated, Func<IAssistantNavigationState> createSuppressor)
            {
                this.decorated = decorated;
                this.createSuppressor = createSuppressor;
            }

            public async Task Execute()
            {
                using (this.createSuppressor())
                {
                    await this.decorated.Execute().ConfigureAwait(false);
                }
            }
        }
    }
}
