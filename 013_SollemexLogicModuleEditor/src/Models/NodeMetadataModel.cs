using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Media.Imaging;
using Sollemex.LogicModule.Editor.Contracts.Public;

namespace Sollemex.LogicModule.Editor.Models
{
    /// <summary>
    /// Describes one node type from a package, with localized name and tooltip lookups and a lazily
    /// loaded palette icon.
    /// </summary>
    public class NodeMetadataModel : INodeMetadataModel
    {
        private const string FallbackLanguage = "en";

        private BitmapImage bitmapImage;

        public string BaseDirectory { get; set; }

        /// <summary>
        /// Gets the image to display on a palette node.
        /// </summary>
        public BitmapImage BitmapImage
        {
            get
            {
                // The image is created only once, even when the file is missing or fails to load,
                // so a failed icon is never retried and an empty image is returned.
                if (this.bitmapImage == null)
                {
                    this.bitmapImage = new BitmapImage();
                    // Path.Combine throws when BaseDirectory or DefaultIcon is null.
                    var iconFile = Path.Combine(this.BaseDirectory, this.DefaultIcon);
                    if (File.Exists(iconFile))
                    {
                        using (FileStream fileStream = new FileStream(iconFile, FileMode.Open, FileAccess.Read))
                        {
                            try
                            {
                                this.bitmapImage.BeginInit();
                                // OnLoad reads the whole stream during EndInit, so the image stays
                                // usable after the using block closes the file.
                                this.bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                                this.bitmapImage.StreamSource = fileStream;
                                this.bitmapImage.EndInit();
                            }
                            catch (System.InvalidOperationException)
                            {
                                ////Do nothing handled by callers
                            }
                        }
                    }
                }
                return this.bitmapImage;
            }
        }

        /// <summary>
        /// Gets or sets the category of the node.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets a name to reference the icon of this node, which resides in the same directory.
        /// </summary>
        public string DefaultIcon { get; set; }

        /// <summary>
        /// Gets or sets the reference of help file per node.
        /// </summary>
        public string HelpFileReference { get; set; }

        /// <summary>
        /// Gets or sets the localized information about the node.
        /// </summary>
        public IDictionary<string, string> HelpToolTip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is of the converter type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is converter; otherwise, <c>false</c>.
        /// </value>
        public bool IsConverter { get; set; }

        /// <summary>
        /// Gets the localized name.
        /// </summary>
        public string LocalizedName
        {
            get
            {
                string localizedName;
                // The UI culture's two-letter code is tried first, then "en"; if neither key
                // exists the result is null. Name must not be null.
                if (!this.Name.TryGetValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, out localizedName))
                {
                    this.Name.TryGetValue(FallbackLanguage, out localizedName);
                }

                return localizedName;
            }
        }

        /// <summary>
        /// Gets the localized ToolTip Information of the default language.
        /// </summary>
        public string LocalizedToolTip
        {
            get
            {
                // A missing tooltip dictionary gives an empty string, but a missing language entry
                // still gives null.
                if (this.HelpToolTip == null)
                {
                    return string.Empty;
                }

                string localizedName;
                if (!this.HelpToolTip.TryGetValue(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, out localizedName))
                {
                    this.HelpToolTip.TryGetValue(FallbackLanguage, out localizedName);
                }

                return localizedName;
            }
        }

        /// <summary>
        /// Gets or sets the name of displayed (in any available language) as shown to the developer.
        /// </summary>
        /// <value>The name.</value>
        public IDictionary<string, string> Name { get; set; }

        /// <summary>
        /// Gets the node package which are a collection of node definitions and described by a corresponding manifest file.
        /// </summary>
        /// <value>
        /// The package.
        /// </value>
        public INodePackageModel NodePackage { get; set; }

        /// <summary>
        /// Gets or sets the fully qualified type name of the logic node.
        /// </summary>
        /// <value>The full name of the type.</value>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the memory footprint of the logic node.
        /// </summary>
        /// <value>
        /// The memory footprint.
        /// </value>
        public int? MemoryFootprint { get; set; }

        /// <summary>
        /// Gets the version of the node package this node belongs to.
        /// </summary>
        /// <value>
        /// The version of the node package this node belongs to.
        /// </value>
        public string NodePackageVersion => this.NodePackage?.Version;

        /// <summary>
        /// Gets or sets the converter information.
        /// </summary>
        /// <value>
        /// The converter information.
        /// </value>
        public Lazy<ConverterTypeData> ConverterInformation { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // For example "Adder_1.2.0"; a missing package leaves a trailing underscore.
            return $"{this.LocalizedName}_{this.NodePackage?.Version}";
        }
    }
}
