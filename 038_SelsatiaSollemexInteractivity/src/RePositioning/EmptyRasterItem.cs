/*
 * Raster item for the empty space between two element rectangles, stored as one or more hit-test
 * rects. Equality and hashing use only the top-left corner of the first stored rect.
 */
using System;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class EmptyRasterItem : RasterItemBase, IEquatable<EmptyRasterItem>
    {
        public EmptyRasterItem(Rect left, Rect right) :
            base(left, right)
        {
        }

        public bool Equals(EmptyRasterItem other)
        {
            return RectCollection.First().TopLeft == other.RectCollection.First().TopLeft;
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            if(ReferenceEquals(this, obj))
            {
                return true;
            }
            if(GetType() != obj.GetType())
            {
                return false;
            }
            return Equals(obj as EmptyRasterItem);
        }

        public override int GetHashCode()
        {
            return RectCollection.First().TopLeft.GetHashCode();
        }

        protected override void CreateRects(Rect[] uiElements)
        {
            // Walks consecutive pairs of the given rects; with the two-rect constructor this runs
            // exactly once.
            for(var i = 0; i < uiElements.Count() - 1; i++)
            {
                var left = uiElements.ElementAt(i);
                var right = uiElements.ElementAt(i + 1);
                // When the two rects have different tops, the gap wraps into three rects: the rest
                // of the left rect's line out to the far right, a full-width band between the
                // lines, and the start of the right rect's line from x 0.
                if(RectsOnDifferentLines(left, right))
                {
                    var rightRect = new Rect(
                        left.TopRight,
                        new Point(int.MaxValue, left.Bottom)
                    );
                    var middleRect = new Rect(new Point(0, left.Bottom + 1),
                        new Point(int.MaxValue, right.Top - 1));
                    var leftRect = new Rect(new Point(0, right.Top), right.BottomLeft);
                    RectCollection.Add(rightRect);
                    RectCollection.Add(middleRect);
                    RectCollection.Add(leftRect);
                }
                else
                {
                    // On the same line the gap runs from left.TopRight to right.BottomLeft, one
                    // pixel short. Example: left (0,0,10,10) and right (20,0,10,10) give a rect
                    // from (10,0) to (19,10).
                    var rects = CalculateRect(left.TopRight, right.BottomLeft);
                    RectCollection.Add(rects);
                }
            }
        }

        private Rect CalculateRect(Point topLeft, Point bottomRight)
        {
            bottomRight.X--;
            return new Rect(topLeft, bottomRight);
        }
    }
}
