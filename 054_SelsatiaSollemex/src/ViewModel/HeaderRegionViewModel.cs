using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// Supplies the header with the tool name, the help command and whether a project is open.
    /// </summary>
    public class HeaderRegionViewModel : IHeaderRegionViewModel
    {
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private readonly ICurrentProjectProvider projectProvider;

        public HeaderRegionViewModel(IApplicationResourceFinder applicationResourceFinder, ICurrentProjectProvider projectProvider)
        {
            this.applicationResourceFinder = applicationResourceFinder;
            this.projectProvider = projectProvider;
        }

        public string ToolName
        {
            get
            {
                var companyName = applicationResourceFinder.FindResource("CompanyName") as string;
                // A non-empty company name that does not contain "selsatia" (case-insensitive)
                // selects the "ToolName" resource from the application resources; an empty,
                // missing or matching name falls back to the built-in ToolName string. If the
                // found resource is not a string, the result is null.
                if (!string.IsNullOrEmpty(companyName) && !companyName.ToLowerInvariant().Contains("selsatia")) return applicationResourceFinder.FindResource("ToolName") as string;
                else return Resources.Resources.ToolName;
            }
        }

        public ICommand OpenHelpCommand => ApplicationCommands.Help;

        /// <summary>
        /// Evaluated on each read, with no change notification, so the view updates only when it
        /// reads the value again.
        /// </summary>
        public bool IsProjectOpen => projectProvider.IsProjectOpen();
    }
}
