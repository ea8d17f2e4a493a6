using LogicModule.ObjectModel;
using LogicModule.Nodes.Helpers;

namespace LogicModule.Nodes
{
    public  abstract  class LogicGateBase : LogicNodeBase
    {
        /// <summary>
        /// Name given to the single input created by derived gates such as NotGate.
        /// </summary>
        protected const string InputPrefix = "Input";

        public abstract override void Execute();

    }
}
