using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class HeaderRegionViewModel : IHeaderRegionViewModel
    {
        private readonly IApplicationResourceFinder applicationResourceFinder;
        private readonly ICurrentProjectProvider projectProvider;

        public HeaderRegionViewModel(IApplicationResourceFinder applicationResourceFinder, ICurrentProjectProvider projectProvider)
        {
            this.applicationResourceFinder = applicationResourceFinder;
            this.projectProvider = projectProvider;
        }

        /// <summary>
        /// Throws if the CompanyName resource is missing (null). Any company name containing
        /// "selsatia", in any case, gets the built-in name.
        /// </summary>
        public string ToolName
        {
            get
            {
                var companyName = this.applicationResourceFinder.FindResource("CompanyName");

                // Set the built-in tool name as default for the own company
                return companyName.ToLowerInvariant().Contains("selsatia") ? Resources.Resources.ToolName : this.applicationResourceFinder.FindResource("ToolName");
            }
        }

        public ICommand OpenHelpCommand
        {
            get { return ApplicationCommands.Help; }
        }

        /// <summary>
        /// Not notified, so bindings read it only when they re-evaluate.
        /// </summary>
        public bool IsProjectOpen
        {
            get
            {
                return projectProvider.IsProjectOpen();
            }
        }
    }
}
