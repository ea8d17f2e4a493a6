using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Logic node representing a logic OR gate with a variable number of inputs.
    /// </summary>
    public class OrGate : LogicGateNInputsBase
    {
        /// <summary>
        /// Creates a new instance of the logic node.
        /// </summary>
        public OrGate(INodeContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Gets called when the logic node gets executed.
        /// </summary>      
        public override void Execute()
        {
            // True as soon as any input is true; false only when all are false.
            Output.Value = Inputs.Any(input => input.Value);
        }
    }
}
