/*
 * Holds a view model with a lazily built data point container view. On navigation away, it cancels
 * pending edits in the view's grids before the base navigation handling runs.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Regions;
using System;
using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class DataPointContainerViewModelIncarnator<TViewModel> : ContextFreeViewModelIncarnator<TViewModel>,
                                                                     IDataPointContainerViewModelIncarnator<TViewModel>
        where TViewModel : class
    {
        private readonly Lazy<DataPointContainerView> view;

        public DataPointContainerViewModelIncarnator(TViewModel viewModel, Lazy<DataPointContainerView> view) :
            base(viewModel)
        {
            this.view = view;
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Reading Value builds the view if it was never created. CancelEdit runs on every
            // RadGridView among its visual children, so unfinished row edits are dropped.
            this.view.Value
                .GetVisualChildren<RadGridView>()
                .Foreach(c => c.CancelEdit());
            base.OnNavigatedFrom(navigationContext);
        }
    }
}
