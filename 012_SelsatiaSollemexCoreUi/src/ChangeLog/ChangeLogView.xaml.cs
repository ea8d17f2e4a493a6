/*
 * Code-behind for the change log view that binds the given view model and keeps the grid scrolled
 * to its last item. Scrolling is tried on Loaded and, once, on the first layout pass in which the
 * grid holds items, which covers items that arrive after loading. The extended history button
 * forwards to the view model.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System;
    using System.Windows;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Prism.Regions;

    /// <inheritdoc cref="IChangeLogView" />
    [ViewSortHint("300")]
    public partial class ChangeLogView
    {
        /// <summary>
        /// Set by the first layout pass that finds items and never reset, so later layout updates
        /// do not scroll again.
        /// </summary>
        private bool alreadyScrolledToLastItem = false;

        /// <inheritdoc />
        public ChangeLogView()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public ChangeLogView(IChangeLogViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.Loaded += this.ChangeLogLoaded;
            this.InitializeComponent();
            // Hooked after InitializeComponent, because the grid field is assigned when the XAML
            // is loaded.
            this.dataGridChangeLog.LayoutUpdated += this.DataGridChangeLogLayoutUpdated;
        }

        private void DataGridChangeLogLayoutUpdated(object sender, EventArgs e)
        {
            if (!this.alreadyScrolledToLastItem && this.dataGridChangeLog.Items.Count > 0)
            {
                this.alreadyScrolledToLastItem = true;
                // The cast uses as, so ChangeLogLoaded receives null here, and it never reads that
                // argument.
                this.ChangeLogLoaded(sender, e as RoutedEventArgs);
            }
        }

        private void ChangeLogLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (this.dataGridChangeLog.Items.Count > 0)
            {
                // The layout is updated before ScrollIntoView, so the scroll works against the
                // grid's current rows.
                this.dataGridChangeLog.UpdateLayout();
                this.dataGridChangeLog.ScrollIntoView(this.dataGridChangeLog.Items[this.dataGridChangeLog.Items.Count - 1]);
            }
        }

        private void ExtendedHistoryClick(object sender, RoutedEventArgs e)
        {
            ((IChangeLogViewModel)this.DataContext).OpenExtendedHistory();
        }
    }
}
