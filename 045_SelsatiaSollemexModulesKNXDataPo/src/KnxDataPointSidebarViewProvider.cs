namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    using System;
    using Core.Contracts.DataPoints;
    using Interfaces;
    using System.Windows.Controls;
    using Contracts;
    using View;

    /// <summary>
    /// Provides the KNX data point sidebar, keeping one view and giving it a fresh view model per
    /// request.
    /// </summary>
    public class KnxDataPointSidebarViewProvider : IDataPointSidebarViewProvider
    {
        private readonly Func<IKnxDataPointSideBarViewModel, KnxDataPointSideBarView> createDataPointSidebarView;

        private readonly Func<IKnxDataPointViewModel, IKnxDataPointSideBarViewModel> createSidebarViewModel;

        private KnxDataPointSideBarView view;

        /// <summary>
        ///     Initializes a new instance of the <see cref="KnxDataPointSidebarViewProvider" /> class.
        /// </summary>
        /// <param name="createSidebarViewModel">The create sidebar view model.</param>
        /// <param name="createDataPointSidebarView">The create data point sidebar view.</param>
        public KnxDataPointSidebarViewProvider(
            Func<IKnxDataPointViewModel, IKnxDataPointSideBarViewModel> createSidebarViewModel,
            Func<IKnxDataPointSideBarViewModel, KnxDataPointSideBarView> createDataPointSidebarView)
        {
            this.createSidebarViewModel = createSidebarViewModel;
            this.createDataPointSidebarView = createDataPointSidebarView;
        }

        /// <summary>
        /// Determines whether a sidebar view can be provided for the data point.
        /// </summary>
        /// <param name="dataPointViewModel">The data point view model.</param>
        public bool CanProvideView(IDataPointViewModel dataPointViewModel)
        {
            // Null also yields false; call this before ProvideSidebarView.
            return dataPointViewModel is IKnxDataPointViewModel;
        }

        /// <summary>
        /// Provides the sidebar view.
        /// </summary>
        /// <param name="dataPointViewModel">The data point view model.</param>
        public UserControl ProvideSidebarView(IDataPointViewModel dataPointViewModel)
        {
            // Throws InvalidCastException unless CanProvideView returned true for this view model.
            var sidebarViewModel = createSidebarViewModel((IKnxDataPointViewModel) dataPointViewModel);
            // Built on the first call only; later calls swap the DataContext, so every caller gets
            // the same control showing the latest data point.
            if (view == null)
            {
                view = createDataPointSidebarView(sidebarViewModel);
            }
            else
            {
                view.DataContext = sidebarViewModel;
            }

            return view;
        }
    }
}
