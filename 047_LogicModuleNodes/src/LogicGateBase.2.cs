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
        /// Constructor.
        /// </summary>
        protected LogicGateBase()
        {
        }
    }
}
