/*
 * Stands in for the data point service inside the editor: registering, writing and unregistering
 * data points are accepted and ignored, and reads return nothing, so nodes can run in simulation
 * without a real data point backend.
 */
namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using global::LogicModule.ObjectModel;
    using global::LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// An editor simulation implementation of the <see cref="IDataPointService"/>.
    /// </summary>
    [Serializable]
    public class SimulationGdsService : IDataPointService, INodeContextService
    {
        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public void RegisterEvent(string address, IValueObject valueObject)
        {
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public object GetValue(string address, IPortType portType)
        {
            // Every address and port type yields null, so any caller reading a data point in the
            // editor receives no value.
            return null;
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public void SetValue(string address, IValueObject valueObject)
        {
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public void UnregisterEvent(IValueObject valueObject)
        {
        }
    }
}
