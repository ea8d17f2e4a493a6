namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    ///   Layout properties for rendering device previews.
    /// </summary>
    public class DevicePreviewLayout
    {
        /// <summary>
        /// Only the static Phone and Tablet presets can exist. Tile widths divide the canvas
        /// evenly: 450 / 225 gives two tiles per phone row, and 1000 / 250 gives four per tablet
        /// row.
        /// </summary>
        private DevicePreviewLayout(double totalWidth, double totalHeight, double tileButtonWidth, double tileButtonHeight, double rowButtonHeight, string displayName)
        {
            TotalWidth = totalWidth;
            TotalHeight = totalHeight;
            TileButtonWidth = tileButtonWidth;
            TileButtonHeight = tileButtonHeight;
            RowButtonHeight = rowButtonHeight;
            DisplayName = displayName;
        }

        /// <summary>
        ///   Gets the width of the canvas in Device Independent Pixels.
        /// </summary>
        public double TotalWidth { get; private set; }

        /// <summary>
        ///   Gets the height of the canvas in Device Independent Pixels.
        /// </summary>
        public double TotalHeight { get; private set; }

        /// <summary>
        ///   Gets the width of a tile in Device Independent Pixels.
        /// </summary>
        public double TileButtonWidth { get; private set; }

        /// <summary>
        ///   Gets the height of a tile in Device Independent Pixels.
        /// </summary>
        public double TileButtonHeight { get; private set; }

        /// <summary>
        ///   Gets the height of a row in Device Independent Pixels.
        /// </summary>
        public double RowButtonHeight { get; private set; }

        /// <summary>
        ///   Gets the friendly name to display to the end user.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        ///   The layout properties for a phone.
        /// </summary>
        public static readonly DevicePreviewLayout Phone = new DevicePreviewLayout(450, 560, 225, 93.33, 62.2, "Phone");

        /// <summary>
        ///   The layout properties for a tablet.
        /// </summary>
        public static readonly DevicePreviewLayout Tablet = new DevicePreviewLayout(1000, 600, 250, 100, 50, "Tablet");
    }
}
