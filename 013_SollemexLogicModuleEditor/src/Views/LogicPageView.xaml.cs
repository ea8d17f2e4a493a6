/*
 * A Prism navigation view that binds to a logic diagram view model and removes itself from the
 * "MiddleRegion" region when navigated away from.
 */
using System.Windows;
using System.Windows.Controls;
using Sollemex.LogicModule.Editor.ViewModels;
using Microsoft.Practices.Prism.Regions;
using Mindscape.WpfDiagramming;
using Telerik.Windows.Controls;

namespace Sollemex.LogicModule.Editor.Views
{
    public partial class LogicPageView : INavigationAware
    {
        public LogicPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the view model is assigned as
        /// DataContext.
        /// </summary>
        public LogicPageView(ILogicPageViewModelIncarnator<ILogicDiagramViewModel> dataContext)
            : this()
        {
            DataContext = dataContext;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false makes Prism create a new view for each navigation instead of reusing
            // this one.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            IRegionManager regionManager = RegionManager.GetRegionManager(this);
            if (regionManager == null)
            {
                return;
            }

            IRegion region = regionManager.Regions["MiddleRegion"];
            if (region == null)
            {
                return;
            }

            // Removing the view here keeps departed pages from accumulating in the region.
            region.Remove(this);
        }
    }
}
