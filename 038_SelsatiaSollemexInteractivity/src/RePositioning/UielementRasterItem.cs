/*
 * Raster item for one element: a single hit-test rect plus the object passed in, exposed as
 * DataContext.
 */
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class UielementRasterItem : RasterItemBase, IUielementRasterItem, IRasterItem
    {
        private readonly object viewModel;

        public UielementRasterItem(Rect rect, object viewModel) : base(rect)
        {
            this.viewModel = viewModel;
        }

        public object DataContext => viewModel;

        protected override void CreateRects(Rect[] uiElements)
        {
            // Only the first rect is kept.
            RectCollection.Add(uiElements.First());
        }
    }
}
