/*
 * Wraps one node metadata model for display in the library and derives two fixed values in the
 * constructor: a license label and a help location. The help location depends on the first
 * character of the model's help file reference. That character selects a URI into the node package
 * folder, a raw value, or a path under the built-in help; a missing reference or a failed URI
 * falls back to the logic page chapter. Name and image are read through from the model.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Media.Imaging;

    using Selsatia.Sollemex.Universal.Mvvm;

    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Properties;

    public class NodeMetadataViewModel : NotifyBindableBase, INodeMetadataViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// A null, "Free" or empty license counts as free; any other value, such as "Pro", is
        /// labelled as needing a license.
        /// </summary>
        private static readonly string[] FreeLicenseTypes = { "Free", string.Empty };

        private bool isEnabled;

        public NodeMetadataViewModel(INodeMetadataModel nodeMetadataModel)
        {
            this.Model = nodeMetadataModel;
            this.LicenseType = nodeMetadataModel?.NodePackage?.License != null
                               && !FreeLicenseTypes.Contains(nodeMetadataModel.NodePackage?.License)
                                   ? Resources.LicenseTypeLicenseRequired
                                   : Resources.LicenseTypeFree;
            if (nodeMetadataModel != null)
            {
                if (string.IsNullOrEmpty(nodeMetadataModel.HelpFileReference))
                {
                    // With no reference, the general logic page chapter "main/Logic/Logicpage.htm"
                    // is used.
                    this.HelpChapter = string.Format(CultureInfo.CurrentCulture, "{0}.htm", "main/Logic/Logicpage");
                }
                else if (nodeMetadataModel.HelpFileReference.StartsWith("@"))
                {
                    this.HelpChapter =
                        Uri.TryCreate(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "file:///{0}/Help/{1}/{2}.html",
                                nodeMetadataModel.NodePackage?.Folder,
                                CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
                                nodeMetadataModel.NodePackage?.Name),
                            UriKind.Absolute,
                            out var uri) ? uri.AbsoluteUri : string.Format(CultureInfo.CurrentCulture, "{0}.htm", "main/Logic/Logicpage");

                    if (nodeMetadataModel.HelpFileReference.Length > 1)
                    {
                        this.HelpChapter = this.HelpChapter + '#' + nodeMetadataModel.HelpFileReference.Substring(1);
                    }
                }
                else if (nodeMetadataModel.HelpFileReference.StartsWith("$"))
                {
                    // '$' names a file relative to the package folder: the rest of the reference
                    // is appended after the folder.
                    this.HelpChapter =
                        Uri.TryCreate(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                "file:///{0}/{1}",
                                nodeMetadataModel.NodePackage?.Folder,
                                nodeMetadataModel.HelpFileReference.Substring(1)),
                            UriKind.Absolute,
                            out var uri) ? uri.AbsoluteUri : string.Format(CultureInfo.CurrentCulture, "{0}.htm", "main/Logic/Logicpage");
                }
                else if (nodeMetadataModel.HelpFileReference.StartsWith("!"))
                {
                    // '!' takes the rest of the reference unchanged as the help location.
                    this.HelpChapter = string.Format(CultureInfo.CurrentCulture, "{0}", nodeMetadataModel.HelpFileReference.Substring(1));
                }
                else
                {
                    // Any other reference is a chapter name under "main/Logik-Nodes"; for example,
                    // "And" gives "main/Logik-Nodes/And.htm".
                    this.HelpChapter = string.Format(CultureInfo.CurrentCulture, "{0}/{1}.htm", "main/Logik-Nodes", nodeMetadataModel.HelpFileReference);
                }
            }
        }

        public string LocalizedName => this.Model?.LocalizedName;

        public BitmapImage BitmapImage => this.Model?.BitmapImage;

        public System.Windows.Input.ICommand AddConverterCommand { get; set; }

        public INodeMetadataModel Model { get; }

        public string LicenseType { get; }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.SetProperty(ref this.isEnabled, value);
            }
        }

        /// <summary>
        /// Null when the model is null, because the constructor sets it only for a non-null model.
        /// </summary>
        public string HelpChapter { get; }
    }
}
