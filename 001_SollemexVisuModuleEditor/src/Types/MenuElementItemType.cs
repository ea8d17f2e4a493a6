namespace Sollemex.VisuModule.Editor.Types
{
    using System.ComponentModel;

    /// <summary>
    /// Menu element item types enum.
    /// </summary>
    [TypeConverter(typeof(MenuElementItemTypeConverter))]
    public enum MenuElementItemType
    {
        /// <summary>
        /// The menu item.
        /// </summary>
        MenuItem,

        /// <summary>
        /// The building structure.
        /// </summary>
        BuildingStructure,

        /// <summary>
        /// The channel view.
        /// </summary>
        ChannelView,

        /// <summary>
        /// The folder.
        /// </summary>
        Folder
    }
}
