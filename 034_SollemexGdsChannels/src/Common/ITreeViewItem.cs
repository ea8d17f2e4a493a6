namespace Sollemex.GdsChannels.Common
{
    /// <summary>
    /// Interface that provides the method to delete the children of this treeview item.
    /// </summary>
    public interface ITreeViewItem
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Deletes the children items of this tree view node.
        /// </summary>
        void DeleteChildren();

        /// <summary>
        /// Determines whether the children can be deleted.
        /// </summary>
        /// <returns></returns>
        bool CanDeleteChildren();
    }
}
