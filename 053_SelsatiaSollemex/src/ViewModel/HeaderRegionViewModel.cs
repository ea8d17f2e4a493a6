namespace Selsatia.Sollemex.ViewModel
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    /// <summary>
    /// The header buttons view model.
    /// </summary>
    public class HeaderRegionViewModel : IHeaderRegionViewModel
    {
        /// <summary>
        /// The application resource finder.
        /// </summary>
        private readonly IApplicationResourceFinder applicationResourceFinder;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderRegionViewModel"/> class.
        /// </summary>
        /// <param name="applicationResourceFinder">
        /// The application resource finder.
        /// </param>
        public HeaderRegionViewModel(IApplicationResourceFinder applicationResourceFinder)
        {
            this.applicationResourceFinder = applicationResourceFinder;
        }

        /// <summary>
        /// Gets the tool name.
        /// </summary>
        public string ToolName
        {
            get
            {
                // Any company name that does not contain "selsatia", in any case, takes the tool
                // name from application resources; otherwise the built-in resource is used. A null
                // CompanyName would throw here.
                var anwender = this.applicationResourceFinder.FindResource("CompanyName");
                if (!anwender.ToLowerInvariant().Contains("selsatia"))
                {
                    return this.applicationResourceFinder.FindResource("ToolName");
                }

                return Properties.Resources.ToolName;
            }
        }

        /// <summary>
        /// Gets the open help command.
        /// </summary>
        public ICommand OpenHelpCommand
        {
          get
            {
                // Returns the WPF Help routed command; the handling comes from whatever command
                // binding is registered further up the tree.
                return System.Windows.Input.ApplicationCommands.Help;
            }
        }
    }
}
