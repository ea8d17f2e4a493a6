/*
 * WPF view code-behind that wraps a container view model in two decorators, binds the outermost
 * one as its DataContext, and shows a provider-built sidebar view for each selected data point.
 * Selections arrive through the event aggregator, and data point loading runs through the
 * undecorated view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.ViewModel;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaction logic for DataPointContainerView.xaml
    /// </summary>
    public partial class DataPointContainerView
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IEnumerable<IDataPointSidebarViewProvider> datapointSidebarViewProviders;
        /// <summary>
        /// Undecorated view model taken from the incarnator, used to trigger data point loading.
        /// </summary>
        private readonly IDataPointContainerViewModel viewModel;

        public DataPointContainerView(
           IViewModelIncarnator<IDataPointContainerViewModel> viewModel,
           Func<IViewModelIncarnator<IDataPointContainerViewModel>, MustHaveDevicesViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createMustHaveDecorator,
           Func<IViewModelIncarnator<IDataPointContainerViewModel>, SelectItemViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createSelectItemDecorator,
           IEventAggregator eventAggregator,
           IEnumerable<IDataPointSidebarViewProvider> datapointSidebarViewProviders)
        {
            this.eventAggregator = eventAggregator;
            this.datapointSidebarViewProviders = datapointSidebarViewProviders;
            this.viewModel = viewModel.ViewModel;
            // The select-item decorator wraps the raw incarnator and the must-have-devices
            // decorator wraps that, so bindings see the must-have layer outermost.
            var baseVm = createSelectItemDecorator(viewModel);
            var decoratedVm = createMustHaveDecorator(baseVm);
            this.DataContext = decoratedVm;
            InitializeComponent();


            eventAggregator.GetEvent<DatapointSelectionEvent>().Subscribe(SelectionChangedEventHandler);
        }

        public DataPointContainerView()
        {
            InitializeComponent();
        }

        private void SelectionChangedEventHandler(SelsatiaEventArgs args)
        {
            // A null selection clears the sidebar.
            if (args.Any == null)
            {
                ContentControlSidbar.Content = null;
                return;
            }


            // The first provider in sequence order that accepts the item wins; a payload that is
            // not an IDataPointViewModel is passed in as null.
            var provider = datapointSidebarViewProviders.FirstOrDefault(d => d.CanProvideView(args.Any as IDataPointViewModel));

            // With no matching provider, the previous sidebar content stays shown.
            if (provider != null)
            {
                ContentControlSidbar.Content = provider.ProvideSidebarView(args.Any as IDataPointViewModel);
            }

        }

        private void DataPointContainerViewOnInitialized(object sender, EventArgs e)
        {
            // Loads through the undecorated view model rather than the DataContext.
            viewModel.LoadDatapoints();
        }
    }
}
