using System;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Interactivity.RePositioning;
using Xunit;

namespace Selsatia.Sollemex.Interactivity.Tests
{
    // The hit areas a drag is tested against (DragDropBehavior): items alternate with the gaps
    // where a ghost may be shown and a drop lands between predecessor and successor. The value
    // converters and behaviors of this assembly implement PresentationFramework interfaces,
    // which Mono lacks, so they are not run here.
    public class RasterTests
    {
        [Fact]
        public void GapBetweenTwoItemsFindsBothNeighbours()
        {
            var collection = new RasterItemCollection();
            collection.Create(new RasterItemFactory().Create(new[]
            {
                Tuple.Create(new Rect(0, 0, 100, 20), (object)"a"),
                Tuple.Create(new Rect(150, 0, 100, 20), (object)"b")
            }));

            var gap = collection.GetItem(new Point(120, 10));
            var item = collection.GetItem(new Point(50, 10));

            Assert.IsType<EmptyRasterItem>(gap.Value);
            Assert.Equal(2, collection.GetIndex(gap));
            Assert.Equal("a", ((UielementRasterItem)gap.Previous.Value).DataContext);
            Assert.Equal("b", ((UielementRasterItem)gap.Next.Value).DataContext);
            Assert.Equal("a", ((UielementRasterItem)item.Value).DataContext);
        }

        [Fact]
        public void GapAcrossALineBreakCoversTheRestOfTheRowAndTheBandBelow()
        {
            var collection = new RasterItemCollection();
            collection.Create(new RasterItemFactory().Create(new[]
            {
                Tuple.Create(new Rect(0, 0, 100, 20), (object)"a"),
                Tuple.Create(new Rect(0, 40, 100, 20), (object)"b")
            }));

            var restOfRow = collection.GetItem(new Point(500, 10));
            var bandBetweenRows = collection.GetItem(new Point(10, 30));

            Assert.Same(restOfRow, bandBetweenRows);
            Assert.Equal("b", ((UielementRasterItem)restOfRow.Next.Value).DataContext);
        }

        [Fact]
        public void WithNoItemsOneGapCoversEverything()
        {
            var items = new RasterItemFactory().Create(Enumerable.Empty<Tuple<Rect, object>>()).ToList();

            Assert.Single(items);
            Assert.True(items[0].GetIsMouseOver(new Point(5000, 5000)));
        }
    }
}
