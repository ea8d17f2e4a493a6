using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;

namespace Sollemex.LogicModule.Editor.Models
{
    /// <summary>
    /// Holds one node package manifest and its nodes; the flash size is computed on first read.
    /// </summary>
    public class NodePackageModel : INodePackageModel
    {
        #region Implementation of INodePackageModel

        private double? flashSize;

        public double FlashSize
        {
            get
            {
                // The controller is expected to set FlashSize on this instance; if it does not,
                // the getter returns 0 and the calculation runs again on the next read.
                if (flashSize == null) DeviceConstraintsController.CalculateFlashSize(this);

                return flashSize ?? 0;
            }
            set
            {
                // Any assigned value, 0 included, stops later recalculation.
                flashSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the file name of the assembly with the node logic.
        /// </summary>
        /// <value>
        /// The assembly name.
        /// </value>
        public string Assembly { get; set; }

        /// <summary>
        /// Gets or sets the author of the project.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets the copyright of the project.
        /// </summary>
        public string Copyright { get; set; }

        /// <summary>
        /// Gets or sets the dependent files.
        /// </summary>
        /// <value>
        /// The dependent files.
        /// </value>
        public Collection<string> DependentFiles { get; set; }

        /// <summary>
        /// Gets or sets the folder relative to the assembly containing the nodes.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public string Folder { get; set; }

        /// <summary>
        /// Gets or sets the license guid.
        /// </summary>
        public string License { get; set; }

        /// <summary>
        /// Gets or sets the developer id as provided to the language bundle.
        /// </summary>
        public string DeveloperId { get; set; }

        /// <summary>
        /// Gets or sets the name of the logic node set in the connected language bundle.
        /// </summary>
        /// <value>
        /// The package.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the names.
        /// </summary>
        public IDictionary<string, string> PackageName { get; set; }

        /// <summary>
        /// Gets or sets the logic nodes included in this package.
        /// </summary>
        public Collection<NodeMetadataModel> Nodes { get; set; }

        /// <summary>
        /// Gets or sets the version of the package format.
        /// </summary>
        /// <value>The version of the package format.</value>
        public string PackageFormatVersion { get; set; }

        /// <summary>
        /// Gets or sets the package identifier.
        /// </summary>
        public string PackageId { get; set; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; set; }

        #endregion Implementation of INodePackageModel
    }
}
