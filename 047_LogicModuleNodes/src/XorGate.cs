using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class XorGate : LogicGateNInputsBase
    {
        public XorGate(INodeContext context)
            : base(context)
        {
        }

        public override void Execute()
        {
            // True for an odd number of true inputs, so three true of four gives true.
            Output.Value = Inputs.Count(input => input.Value) % 2 == 1;
        }
    }
}
