using System.Collections.Generic;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    /// <summary>
    /// Describes an installed or downloadable node package.
    /// </summary>
    public interface INodePackageModel
    {
        string Author { get; set; }
        string Copyright { get; set; }

        string License { get; set; }

        string DeveloperId { get; set; }

        string Name { get; set; }

        string Version { get; set; }

        /// <summary>
        /// Flash required by the package, compared against the device tile's AvailableFlash.
        /// </summary>
        double FlashSize { get; set; }

        string Folder { get; set; }

        /// <summary>
        /// Gets and set the url to the assembly file. Can be a copy install folder on the local Computer or a http URL.
        /// </summary>
        string Assembly { get; set; }

        /// <summary>
        /// This files package id. Not the same as the package download id.
        /// </summary>
        string PackageId { get; set; }

        /// <summary>
        /// Package names keyed like other localized dictionaries; Name holds a single name string.
        /// </summary>
        IDictionary<string, string> PackageName { get; set; }
    }
}
