/*
 * Shared layout values for the logic diagram in WPF device-independent units. They cover header
 * and port grid sizes, connection point size, margins and position corrections, the grid raster,
 * and node and ghost sizes.
 */
using System.Windows;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public static class DiagramConstants
    {
        // do not change the headerHeight because the LogicNodeViews are calculated based on the this value
        public static readonly GridLength HeaderHeight = new GridLength(35);
        /// <summary>
        /// DefaultPortWidth is a const, so it is known at compile time even though it is declared
        /// below. The width is 20.
        /// </summary>
        public static readonly GridLength DefaultPortGridWidth = new GridLength (DefaultPortWidth);

        public static readonly GridLength ConnectionPointGridWidth = new GridLength(130);

        /// <summary>
        /// Shifts a left connection point 10 units to the left and 9.5 units up.
        /// </summary>
        public static readonly Thickness LeftConnectionPointMargin = new Thickness(-10, PositionVerticalDistance, 0, 0);

        public const double VerticalMargin = 5;
        public const double ConnectionPointHeight = 19;
        public const double ConnectionPointWidth = 150;
        public const double DefaultPortWidth = 20;

        public const double PositionVerticalDistance = -9.5;

        /// <summary>
        /// Works out to 19 + 35 = 54. Static readonly initialisers run in textual order, so
        /// HeaderHeight must stay above this field. If it moved below, this would read a default
        /// GridLength of 0 and give 19.
        /// </summary>
        public static readonly double PositionConnectionPointVerticalOffset =
		 	ConnectionPointHeight + HeaderHeight.Value;

        public const double PositionConnectionPointVerticalCorrection = 5;
        public const double PositionConnectionPointHorizontalCorrection = 13;


        public const double GridRaster = 12;
        public const double NodeWidth = 320;
        public const double GhostHeight = 61;
        public const double GhostWidth = 274;
        public const double BottomOffset = 1;
        public const double PortCaptionMaxWidth = 128;
        public const double PortMaxWidth = 149;

    }
}
