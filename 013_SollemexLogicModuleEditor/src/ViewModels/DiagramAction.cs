/*
 * Enumerates the kinds of diagram change that ILogicDiagramViewModel.SaveChanges receives. They
 * cover nodes, connections, ports, converters, data points, running state and device association.
 * None is the first member, so it is the default value.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Universal.Infrastructure;
    using System.Diagnostics.CodeAnalysis;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Factorys;
    using Sollemex.LogicModule.Editor.Models;
    using Sollemex.LogicModule.Editor.Utility;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    public enum DiagramAction
    {
        None,
        NodeAddedToDiagram,
        NodeRemovedFromDiagram,
        ConnectionAddedToDiagram,
        ConnectionRemovedFromDiagram,
        LogicNodeMoved,
        NodeParameterChanged,
        DataPointChanged,
        ConnectionChanged,
        RunningStateChanged,
        ChangeAssociatedDevice,
        /// <summary>
        /// PortVisible and PortInvisible form a pair of opposite changes, as do
        /// PortParameterToInput and PortInputToParameter.
        /// </summary>
        PortVisible,
        PortInvisible,
        PortParameterToInput,
        PortInputToParameter,
        ConverterRemoved,
        ItemsRemovedFromDiagram
    }
}
