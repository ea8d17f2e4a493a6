/*
 * Builds a NodeModelReportSource for one node from its report metadata, a read-only list of node
 * models and the observable connection collection.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Universal.Collections;
    using Sollemex.LogicModule.Editor.Models;

    public interface ILogicGenericReportSourceFactory
    {
        NodeModelReportSource CreateReportSource(INodeModel nodeModel, IReportNodeMetaDataModel metaDataModel, IReadOnlyList<INodeModel> nodeModels, IObservableCollection<IConnectionModel> connectionCollection);
    }
}
