/*
 * Saves each column's width and display index of a Telerik grid in two application settings
 * strings, and restores them when the grid loads. Entries are separated by ';' and keyed by grid
 * name, then column name, then "Width=" or "Index=". For example, grid "Main", column "Qty" and
 * width 80 give "MainQtyWidth=80". The width-change and reorder handlers replace this grid's
 * entries in the stored string, leaving other grids' entries as they were.
 */
using Selsatia.Sollemex.Universal.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    public class PersistGridColumnsBehavior : Behavior<GridViewDataControl>
    {
        private const string WidthKey = "Width=";
        private const string IndexKey = "Index=";

        private const char EntrySeparator = ';';

        /// <summary>
        /// The three handlers are removed again in OnDetaching.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.ColumnWidthChanged += this.GridViewWidthChanged;
            this.AssociatedObject.ColumnReordered += this.GridViewReordered;
            this.AssociatedObject.Loaded += this.GridViewLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.ColumnWidthChanged -= this.GridViewWidthChanged;
            this.AssociatedObject.ColumnReordered -= this.GridViewReordered;
            this.AssociatedObject.Loaded -= this.GridViewLoaded;
        }

        private void GridViewLoaded(object sender, RoutedEventArgs e)
        {
            // Both strings are read once per load. An empty setting splits into a single empty
            // entry, which matches no key.
            var gridWidths = Settings.Default.GridWidths.Split(PersistGridColumnsBehavior.EntrySeparator);
            var gridIndexes = Settings.Default.GridIndexes.Split(PersistGridColumnsBehavior.EntrySeparator);
            foreach (var gridViewColumn in this.AssociatedObject.Columns)
            {
                var widthKey = this.AssociatedObject.Name + gridViewColumn.Name + PersistGridColumnsBehavior.WidthKey;
                // SingleOrDefault throws if two stored entries start with the same key, and
                // returns null when the column was never saved, which keeps the column's current
                // width.
                var width = gridWidths.SingleOrDefault(s => s.StartsWith(widthKey));
                if (width != null)
                {
                    // Only the numeric value is restored. The unit type stays the one the column
                    // already has.
                    gridViewColumn.Width = new GridViewLength(double.Parse(width.Substring(widthKey.Length)), gridViewColumn.Width.UnitType);
                }

                var indexKey = this.AssociatedObject.Name + gridViewColumn.Name + PersistGridColumnsBehavior.IndexKey;

                // The key ends in "Index=", so it cannot match a width entry, even though both use
                // the same grid and column prefix.
                var index = gridIndexes.SingleOrDefault(s => s.StartsWith(indexKey));
                if (index != null)
                {
                    gridViewColumn.DisplayIndex = int.Parse(index.Substring(indexKey.Length));
                }
            }
        }

        private void GridViewWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Every entry keyed to one of this grid's columns is dropped, and then all its columns are
            // written again. Settings are saved on every change event.
            var otherWidths = Settings.Default.GridWidths.Split(PersistGridColumnsBehavior.EntrySeparator).Where(s => !this.AssociatedObject.Columns.Any(c => s.StartsWith(this.AssociatedObject.Name + c.Name + PersistGridColumnsBehavior.WidthKey)));
            // Every column of the grid is written, not only the one that changed. The value is
            // formatted with the current culture, the same culture double.Parse uses on load.
            var currentWidths = this.AssociatedObject.Columns.Select(c => string.Format("{0}{1}{2}{3}", this.AssociatedObject.Name, c.Name, PersistGridColumnsBehavior.WidthKey, c.Width.Value));
            Settings.Default.GridWidths = string.Join(PersistGridColumnsBehavior.EntrySeparator.ToString(), otherWidths.Concat(currentWidths));
            Settings.Default.Save();
        }

        private void GridViewReordered(object sender, GridViewColumnEventArgs e)
        {
            // Display indexes use the same drop-and-rewrite scheme as widths, with their own
            // setting and their own save on each reorder.
            var otherIndexes = Settings.Default.GridIndexes.Split(PersistGridColumnsBehavior.EntrySeparator).Where(s => !this.AssociatedObject.Columns.Any(c => s.StartsWith(this.AssociatedObject.Name + c.Name + PersistGridColumnsBehavior.IndexKey)));
            var currentIndexes = this.AssociatedObject.Columns.Select(c => string.Format("{0}{1}{2}{3}", this.AssociatedObject.Name, c.Name, PersistGridColumnsBehavior.IndexKey, c.DisplayIndex));
            Settings.Default.GridIndexes = string.Join(PersistGridColumnsBehavior.EntrySeparator.ToString(), otherIndexes.Concat(currentIndexes));
            Settings.Default.Save();
        }
    }
}
