/*
 * Defines the contract for a logic node's metadata, with settable descriptive fields, read-only
 * image and localized text, and an optional memory footprint.
 */
namespace Sollemex.LogicModule.Editor.Contracts
{
    using System.Collections.Generic;
    using System.Windows.Media.Imaging;

    public interface INodeMetadataModel
    {
        string BaseDirectory { get; set; }

        BitmapImage BitmapImage { get; }

        string Category { get; set; }

        string DefaultIcon { get; set; }

        string HelpFileReference { get; set; }

        IDictionary<string, string> HelpToolTip { get; set; }

        bool IsConverter { get; set; }

        string LocalizedName { get; }

        string LocalizedToolTip { get; }

        IDictionary<string, string> Name { get; set; }

        string Type { get; set; }

        /// <summary>
        /// Nullable, so implementations can leave the footprint unset rather than reporting zero.
        /// </summary>
        int? MemoryFootprint { get; set; }
    }
}
