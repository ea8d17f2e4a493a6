/*
 * Describes one logic node type. It holds localised names and help tooltips in string
 * dictionaries, an icon and bitmap, a category, help references, a memory footprint, the owning
 * package and its version, and a converter flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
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

        int? MemoryFootprint { get; set; }

        string NodePackageVersion { get; }

        INodePackageModel NodePackage { get; set; }

        /// <summary>
        /// Lazy defers building the converter's input and output port types until Value is first
        /// read.
        /// </summary>
        Lazy<ConverterTypeData> ConverterInformation { get; set; }
    }
}
