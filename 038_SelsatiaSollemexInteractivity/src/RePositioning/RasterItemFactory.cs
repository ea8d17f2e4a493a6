/*
 * Turns an ordered list of element rects with their data contexts into an alternating sequence of
 * gap and element raster items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class RasterItemFactory
    {
        private readonly Rect topLeftRasterItem = new Rect(0, 0, 0, 0);
        /// <summary>
        /// A zero-size rect at int.MaxValue on both axes, used as the right end of the final gap.
        /// </summary>
        private readonly Rect bottomRightRasterItem = new Rect(int.MaxValue, int.MaxValue, 0, 0);
        /// <summary>
        /// n rects give 2n+1 items: a gap from the origin to the first rect, then each element
        /// followed by the gap to its successor, then the last element and a gap to the far corner.
        /// Two rects give Empty, A, Empty, B, Empty. No rects give one gap from the origin to the
        /// far corner.
        /// </summary>
        public IEnumerable<IRasterItem> Create(IEnumerable<System.Tuple<Rect, object>> rects)
        {
            // The input is enumerated several times by Any, Count and ElementAt. Because this
            // method is an iterator, its output is rebuilt on every enumeration.
            if(!rects.Any())
            {
                yield return CreateOneAndOnlyRasterItem();
                yield break;
            }
            if(rects.Count() == 1)
            {
                var tuple = rects.FirstOrDefault();
                yield return CreateFirstRasterItem(tuple.Item1);
                yield return new UielementRasterItem(tuple.Item1, tuple.Item2);
                yield return CreateLastRasterItem(rects.Last().Item1);
                yield break;
            }
            var uiItem = rects.FirstOrDefault();
            if(uiItem != null)
            {
                yield return CreateFirstRasterItem(uiItem.Item1);
                for(int index = 0; index < rects.Count() - 1; index++)
                {
                    yield return new UielementRasterItem(rects.ElementAt(index).Item1, rects.ElementAt(index).Item2);
                    yield return new EmptyRasterItem(rects.ElementAt(index).Item1, rects.ElementAt(index + 1).Item1);
                }
                yield return CreateLastUiElementRasterItem(rects.Last());
                yield return CreateLastRasterItem(rects.Last().Item1);
            }
        }

        private IRasterItem CreateLastUiElementRasterItem(System.Tuple<Rect, object> uiItem)
        {
            return new UielementRasterItem(uiItem.Item1, uiItem.Item2);
        }

        private IRasterItem CreateOneAndOnlyRasterItem()
        {
            return new EmptyRasterItem(topLeftRasterItem, bottomRightRasterItem);
        }

        private IRasterItem CreateLastRasterItem(Rect lastUiItem)
        {
            return new EmptyRasterItem(lastUiItem, bottomRightRasterItem);
        }

        private IRasterItem CreateFirstRasterItem(Rect firstUiItem)
        {
            return new EmptyRasterItem(topLeftRasterItem, firstUiItem);
        }
    }
}
