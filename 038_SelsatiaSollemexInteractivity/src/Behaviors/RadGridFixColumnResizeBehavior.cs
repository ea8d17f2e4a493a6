/*
 * Stops a grid column from being dragged narrower than its starting width when every visible
 * column to its right is auto-sized or already at its maximum width. While the resize is changing,
 * the column's MinWidth is raised to its original width. When the width has changed, the saved
 * MinWidth is put back.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Linq;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    public class RadGridFixColumnResizeBehavior : Behavior<GridViewDataControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.ColumnWidthChanged += this.GridViewKnxGaDPsOnColumnWidthChanged;
            this.AssociatedObject.ColumnWidthChanging += this.GridViewKnxGaDPsOnColumnWidthChanging;
        }

        /// <summary>
        /// Holds the column's MinWidth before the change. Null means no column is currently pinned,
        /// so only one resize is tracked at a time.
        /// </summary>
        private double? oldMinWidth;
        private void GridViewKnxGaDPsOnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (this.oldMinWidth.HasValue)
            {
                e.Column.MinWidth = this.oldMinWidth.Value;
                this.oldMinWidth = null;
            }
        }

        private void GridViewKnxGaDPsOnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            if (!this.oldMinWidth.HasValue)
            {
                // The column qualifies if it is not auto-sized, or if its MaxWidth is above its
                // desired width.
                if (!e.Column.Width.IsAuto || e.Column.MaxWidth > e.Column.Width.DesiredValue)
                {
                    // Example: resizing column 1 while columns 2 and 3 are both auto-sized pins
                    // column 1's MinWidth to its original width.
                    if (this.AssociatedObject.Columns.Where(c => c.IsVisible && c.DisplayIndex > e.Column.DisplayIndex).All(c => c.Width.IsAuto || c.MaxWidth <= c.Width.DesiredValue))
                    {
                        this.oldMinWidth = e.Column.MinWidth;
                        e.Column.MinWidth = e.OriginalWidth.Value;
                    }
                }
            }
        }


    }
}
