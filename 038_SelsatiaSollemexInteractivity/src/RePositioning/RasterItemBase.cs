/*
 * Base for raster items: each holds a list of rects filled by the subclass's CreateRects, and a
 * point hits the item when any of those rects contains it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public abstract class RasterItemBase : IRasterItem
    {
        private readonly IList<Rect> rectCollection;

        protected RasterItemBase(params Rect[] rects)
        {
            rectCollection = new List<Rect>();
            // This virtual call runs before the subclass constructor body, so overrides may use
            // only the argument and RectCollection.
            CreateRects(rects);
        }

        protected IList<Rect> RectCollection => rectCollection;

        public bool GetIsMouseOver(Point mousePosition)
        {
            return rectCollection.Any(i => i.Contains(mousePosition));
        }

        protected bool RectsOnDifferentLines(Rect rectA, Rect rectB)
        {
            return !rectA.Top.Equals(rectB.Top);
        }

        protected abstract void CreateRects(Rect[] uiElements);
    }
}
