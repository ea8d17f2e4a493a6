/*
 * Implements a set/reset latch with inputs S and R and complementary outputs Q and QNot, whose
 * state lives only in the output value objects between Execute calls. The constructor creates all
 * four BOOL value objects, with both inputs defaulting to false. Execute reacts only when an input
 * was just set, so unchanged inputs keep the stored state.
 */
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.Nodes.Helpers;

namespace LogicModule.Nodes
{
    public  class SetResetNorLatch : LogicNodeBase
    {
        public SetResetNorLatch(INodeContext context)
            : base(context)
        {
            if (context != null)
            {
                // Get a TypeService to create value objects
                var typeService = context.GetService<ITypeService>();

                // Create value objects using the factory.
                InputS = typeService.CreateBool("BOOL", "InputS",false);
                InputR = typeService.CreateBool("BOOL", "InputR", false);
                OutputQ = typeService.CreateBool("BOOL", "OutputQ");
                OutputQNot = typeService.CreateBool("BOOL", "OutputQNot");
            }
        }

        [Input(InitOrder = 1, DisplayOrder = 1, IsRequired = true, IsDefaultShown = true)]
        public BoolValueObject InputS { get; private set; }

        [Input(InitOrder = 2, DisplayOrder = 2, IsRequired = true, IsDefaultShown = true)]
        public BoolValueObject InputR { get; private set; }

        [Output(DisplayOrder = 1, IsRequired = false, IsDefaultShown = true)]
        public BoolValueObject OutputQ { get; private set; }

        [Output(DisplayOrder = 2, IsRequired = false, IsDefaultShown = true)]
        public BoolValueObject OutputQNot { get; private set; }

        public override void Execute()
        {
            if (!InputS.HasValue || !InputR.HasValue)
                return;

            // The outputs update on a newly set true input, or on any newly set input while both
            // outputs are false; otherwise a new false input holds the state.
            if (InputS.WasSet && InputS.Value
                || InputR.WasSet && InputR.Value
                || (InputS.WasSet || InputR.WasSet) && OutputQ.HasValue && !OutputQ.Value && OutputQNot.HasValue && !OutputQNot.Value)
            {
                // When both inputs are true, Q and QNot are both driven false.
                if (InputS.Value && InputR.Value)
                {
                    OutputQ.Value = false;
                    OutputQNot.Value = false;
                    return;
                }
                // For example, if S=R=true has left both outputs false, setting S false gives
                // Q=false and QNot=true.
                OutputQ.Value = InputS.Value;
                OutputQNot.Value = !OutputQ.Value;
            }
        }
    }
}
