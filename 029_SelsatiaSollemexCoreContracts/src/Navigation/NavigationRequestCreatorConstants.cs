namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Windows;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>Provides the parameter names used in navigation requests.</summary>
    public class NavigationRequestCreatorConstants
    {
        /// <summary>The service object URI</summary>
        public const string ServiceObjectUri = "ServiceObjectUri";

        /// <summary>The URI of item to select</summary>
        public const string UriOfItemToSelect = "UriItemToSelect";
        
        /// <summary>The ui element to focus</summary>
        public const string UiElementToFocus = "UiElementToFocus";

        /// <summary>The selected tab</summary>
        public const string SelectedTab = "SelectedTab";

        /// <summary>
        /// Query key for a sub-item below the item to select.
        /// </summary>
        public const string UriOfSubItemToSelect = "UriOfSubItemToSelect";
    }
}
