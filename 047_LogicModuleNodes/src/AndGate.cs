using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public  class AndGate : LogicGateNInputsBase
    {
        public AndGate(INodeContext context)
            : base(context)
        {
        }

        public override void Execute()
        {
            // All on an empty list would be true, but InputCount keeps at least two inputs.
            Output.Value = Inputs.All(input => input.Value);
        }
    }
}
