/*
 * Code-behind for a sidebar bound to a logic-page view-model incarnator that takes part in Prism
 * region navigation. It is never reused as a navigation target, and it removes itself from the
 * MiddleRegion when navigated away from.
 */
namespace Sollemex.LogicModule.Editor.Views
{
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Sollemex.LogicModule.Editor.ViewModels;
    using Prism.Regions;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LogicPageSidebarView : UserControl, INavigationAware, IWeakEventListenerHost
    {
        private readonly IRegionManagerWrapper regionManagerWrapper;

        public LogicPageSidebarView(ILogicPageViewModelIncarnator<ILogicDiagramViewModel> dataContext, IRegionManagerWrapper regionManagerWrapper)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.regionManagerWrapper = regionManagerWrapper;
            this.DataContext = dataContext;

            this.InitializeComponent();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false makes Prism create a new view for each navigation request instead of
            // reusing this instance.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // The null-conditional skips the removal when the region lookup yields null.
            this.regionManagerWrapper.Regions["MiddleRegion"]?.Remove(this);
        }
    }
}
