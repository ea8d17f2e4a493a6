using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Logic node representing a logic XOR gate with a variable number of inputs.
    /// </summary>
    public class XorGate : LogicGateNInputsBase
    {
        /// <summary>
        /// Creates a new instance of the logic node.
        /// </summary>
        public XorGate(INodeContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Gets called when the logic node gets executed.
        /// </summary>      
        public override void Execute()
        {
            // True for an odd number of true inputs, so three true of four gives true.
            Output.Value = Inputs.Count(input => input.Value) % 2 == 1;
        }
    }
}
