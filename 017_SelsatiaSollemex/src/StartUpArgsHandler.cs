/*
 * Reads the start-up arguments, imports a project file and records a start-up project request,
 * then hands the result to the user projects view model. The provider's argument string is split
 * on ';'. The first item containing "obvobex" is opened as a file and passed to the import
 * operation. The first item containing the ObvobexStartUpProject type name is parsed as XML into
 * StartUpValuesBuffer.OpenProject.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Common;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Selsatia.Sollemex.Core.Project.StartUp;
using log4net;

namespace Selsatia.Sollemex
{
    public class StartUpArgsHandler : IStartUpArgsHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IUserProjectsViewModel projectCollection;
        private readonly IStartUpArgsProvider provider;
        private readonly IProjectImportOperation projectImportOperation;

        public StartUpArgsHandler(IUserProjectsViewModel projectCollection, IStartUpArgsProvider provider, IProjectImportOperation projectImportOperation)
        {
            this.projectCollection = projectCollection;
            this.provider = provider;
            this.projectImportOperation = projectImportOperation;
        }

        public void Execute()
        {
            var args = provider.GetStartUpArgsAsString(';');
            var startupArgList = args.Split(';');
            // If every item is empty, HandleStartUpInformation is not called at all.
            if (startupArgList.All(string.IsNullOrEmpty))
            {
                return;
            }

            // The first argument containing "obvobex" anywhere is opened as a file path.
            var gppString = startupArgList.FirstOrDefault(arg => arg.Contains("obvobex"));
            // Items are split on ';', so an XML item that itself contains ';' arrives cut into
            // pieces and fails to parse.
            var obvobexStartUpItemString = startupArgList.FirstOrDefault(arg => arg.Contains(typeof(ObvobexStartUpProject).Name));

            // Both steps share one try block. If the file fails to open, the XML item is never
            // parsed, and the error is only logged.
            try
            {
                if (!string.IsNullOrEmpty(gppString))
                {
                    // The using block closes the file stream once the import returns or throws.
                    using (var fileStream = new FileStream(gppString, FileMode.Open, FileAccess.Read))
                    {
                        this.projectImportOperation.Execute(fileStream, null);
                    }
                }

                if (!string.IsNullOrEmpty(obvobexStartUpItemString))
                {
                    // Only the matching item is parsed as XML, so it must form a single
                    // well-formed XML document.
                    var startupItem = XDocument.Parse(obvobexStartUpItemString);
                    Func<Uri, string, Core.Contracts.Navigation.INavigationRequest> navRequestFunc = (uri, regionName) => new NavigationRequest(uri, regionName, false);
                    // The item's root must be an element named after ObvobexStartUpProject,
                    // because Element looks up that name directly under the document.
                    StartUpValuesBuffer.OpenProject = ObvobexStartUpProject.Create(startupItem.Element(typeof(ObvobexStartUpProject).Name), navRequestFunc);
                }
            }
            catch (Exception e)
            {
                Log.Error("Unable to evaluate the Args. - StartUp Project failed.", e);
            }

            // This runs after a logged failure too, so the view model then receives whatever
            // OpenProject already holds.
            this.projectCollection.HandleStartUpInformation(StartUpValuesBuffer.OpenProject);
        }
    }
}
