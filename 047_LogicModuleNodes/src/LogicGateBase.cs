using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Base class for logic gates.
    /// </summary>
    public abstract class LogicGateBase : LogicNodeBase
    {
        /// <summary>
        /// Name given to the single input created by derived gates such as NotGate.
        /// </summary>
        protected const string InputPrefix = "Input";

        /// <summary>
        /// Constructor.
        /// </summary>
        protected LogicGateBase()
        {
        }

        public abstract override void Execute();

    }
}
