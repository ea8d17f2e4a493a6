using System.Linq;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public  class OrGate : LogicGateNInputsBase
    {
        public OrGate(INodeContext context)
            : base(context)
        {
        }

        public override void Execute()
        {
            // True as soon as any input is true; false only when all are false.
            Output.Value = Inputs.Any(input => input.Value);
        }
    }
}
