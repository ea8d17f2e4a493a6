using System.Windows;
using System.Windows.Controls;
using Sollemex.LegacyModule.Project.ViewModel;
using Microsoft.Practices.Prism.Regions;

namespace Sollemex.LegacyModule.Project.View
{
    /// <summary>
    /// Interaction logic for UserProjects.xaml
    /// </summary>
    public partial class UserProjects : UserControl, INavigationAware
    {
        /// <summary>
        /// The view model arrives through constructor injection and becomes the DataContext before
        /// the XAML is loaded.
        /// </summary>
        public UserProjects(IOnlineProjectCollectionViewModel viewModel)
        {
            // This is set ahead of InitializeComponent so bindings created while the XAML loads
            // resolve against the view model at once, not against a null DataContext.
            DataContext = viewModel;

            InitializeComponent();
        }

        #region implementation of INavigationAware

        /// <summary>
        /// Is called on the INavigationAware target when the target becomes the current content of the navigation
        ///             region it is hosted in.
        /// </summary>
        /// <param name="navigationContext">The context object that is shared across all navigationcapable
        ///             targets during the current navigation process. </param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Indicates whether the object is a target for the specified navigation request.
        /// </summary>
        /// <returns>
        /// true if this instance accepts the navigation request; otherwise, false.
        /// </returns>
        /// <param name="navigationContext">The context object that is shared across all navigationcapable
        ///             targets during the current navigation process. </param>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true always lets the region reuse this single instance for every
            // navigation request, so the project list is not rebuilt on each visit.
            return true;
        }

        /// <summary>
        /// Is called on the INavigationAware target when the navigation region it is hosted in
        ///             navigates away from it.
        /// </summary>
        /// <param name="navigationContext">The context object that is shared across all navigationcapable
        ///             targets during the current navigation process. </param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

        /// <summary>
        /// Handler for the Initialized event declared in the XAML; the XAML will not compile if
        /// this method is removed.
        /// </summary>
        void UserControlInitialized(object sender, System.EventArgs e)
        {
              
        }
    }
}
