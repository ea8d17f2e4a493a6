/*
 * Supplies the sidebar view for internal data points. It keeps one view instance and, on each
 * request, points it at a newly created sidebar view model.
 */
using System;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    public class VariableDataPointSidebarViewProvider : IDataPointSidebarViewProvider
    {
        private readonly Func<IInternalDataPointSidebarViewModel, InternalDataPointSidebarView> createView;
        private readonly Func<IInternalDataPointViewModel, IInternalDataPointSidebarViewModel> createSidebarViewModel;
        private InternalDataPointSidebarView view;

        public VariableDataPointSidebarViewProvider(
            Func<IInternalDataPointSidebarViewModel, InternalDataPointSidebarView> createView,
            Func<IInternalDataPointViewModel, IInternalDataPointSidebarViewModel> createSidebarViewModel)
        {
            this.createView = createView;
            this.createSidebarViewModel = createSidebarViewModel;
        }

        public bool CanProvideView(IDataPointViewModel dataPointViewModel)
        {
            // ProvideSidebarView casts without checking, so it must only be called when this
            // returns true; otherwise it throws InvalidCastException.
            return dataPointViewModel is IInternalDataPointViewModel;
        }

        public UserControl ProvideSidebarView(IDataPointViewModel dataPointViewModel)
        {
            var sidebardViewModel = createSidebarViewModel.Invoke((IInternalDataPointViewModel) dataPointViewModel);

            // The first call builds the view with its view model. Later calls reuse that view and
            // only replace its DataContext, so every caller receives the same control.
            if (view == null)
            {
                view = createView(sidebardViewModel);
            }
            else
            {
                view.DataContext = sidebardViewModel;
            }

            return view;
        }
    }
}
