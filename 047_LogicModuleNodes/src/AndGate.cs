using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Logic node representing a logic AND gate with a variable number of inputs.
    /// </summary>
    public class AndGate : LogicGateNInputsBase
    {
        /// <summary>
        /// Creates a new instance of the logic node.
        /// </summary>
        public AndGate(INodeContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Gets called when the logic node gets executed.
        /// </summary>      
        public override void Execute()
        {
            // True only when every input is true; stops at the first false input.
            // All on an empty list would be true, but InputCount keeps at least two inputs.
            Output.Value = Inputs.All(input => input.Value);
        }
    }
}
