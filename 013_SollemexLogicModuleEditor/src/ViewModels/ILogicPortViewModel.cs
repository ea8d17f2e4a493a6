namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using global::LogicModule.ObjectModel.TypeSystem;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.ViewModels.ValueHolders;
    using Mindscape.WpfDiagramming;

    /// <summary>
    /// View model of one node port, covering its type inference, connections, value and converters.
    /// </summary>
    public interface ILogicPortViewModel : INotifyPropertyChanged, IMouseOver
    {
        ObservableCollection<ILogicNodeViewModel> ConverterList { get; set; }

        Edge Edge { get; }

        /// <summary>
        /// The effective type results from type inference between the least specific input type and
        /// the most specific output type.
        /// </summary>
        IPortType EffectivePortType { get; set; }

        bool IsConnected { get; set; }

        IPortType LeastSpecificInputPortType { get; set; }

        /// <summary>
        /// The underlying port model
        /// </summary>
        IPortModel Model { get; }

        string Name { get; }

        /// <summary>
        /// Node belonging to the port model
        /// </summary>
        ILogicNodeViewModel Node { get; }

        IList<KeyValuePair<string, string>> TooltipLines { get; }

        IValueHolder ValueHolder { get; set; }

        /// <summary>
        /// Returns the relevant port. If the node of the model is an Observer or Parameter port node, the corresponding property node is used.
        /// Otherwise the Model port is returned directly.
        /// </summary>
        ILogicPortViewModel RelevantPort { get; }

        IPortType MostSpecificOutputPortType { get; set; }

        void NotifyAvailableConvertersChanged();

        void SetValue(object newValue);

        void OnNotification(string message);

        /// <summary>
        /// When suppressSave is true, the value is set without a save.
        /// </summary>
        void SetValue(object newValue, bool suppressSave);

        /// <summary>
        /// By default only valid connections are returned.
        /// </summary>
        IEnumerable<ILogicPortViewModel> GetConnectedPorts(bool withInvalidConnections = false);

        bool CheckType(IPortType sourcePortType, Edge localEdge);

        IEnumerable<LogicPortViewModel> SameTypePorts();
    }
}
