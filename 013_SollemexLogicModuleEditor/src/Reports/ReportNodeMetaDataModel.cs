namespace Sollemex.LogicModule.Editor.Reports
{
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Models;

    /// <summary>The report node meta data model.</summary>
    public class ReportNodeMetaDataModel
        : IReportNodeMetaDataModel
    {
        /// <summary>The meta data model.</summary>
        private readonly INodeMetadataModel metaDataModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportNodeMetaDataModel"/> class.
        /// </summary>
        /// <param name="nodeModel">The node model.</param>
        /// <param name="nodeLibraryController">The node library controller.</param>
        public ReportNodeMetaDataModel(INodeModel nodeModel, INodeLibraryController nodeLibraryController)
        {
            // Metadata is looked up once by type name and version, so every later LocalizedName
            // read uses the metadata found here.
            this.metaDataModel = nodeLibraryController.GetNodeMetadataModel(nodeModel.FullTypeName, nodeModel.Version);
        }

        /// <summary>
        /// Gets the localized name.
        /// </summary>
        /// <value>The localized name.</value>
        public string LocalizedName => this.metaDataModel.LocalizedName;
    }
}
