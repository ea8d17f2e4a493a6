using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Logic node representing a logic NOT gate.
    /// </summary>
    public class NotGate : LogicGateBase
    {
        /// <summary>
        /// Creates a new instance of the logic node.
        /// </summary>
        public NotGate(INodeContext context)
        {
            // With a null context no ports are created, so Execute would then fail on a null
            // Output or Input.
            if (context != null)
            {
                var typeService = context.GetService<ITypeService>();
                Output = typeService.CreateBool("BINARY", "Output");
                // The single input uses InputPrefix alone as its name, with no index.
                Input = typeService.CreateBool("BINARY", this.InputPrefix);
            }
        }

        /// <summary>
        /// Input.
        /// </summary>
        public BoolValueObject Input { get; private set; }

        /// <summary>
        /// Output.
        /// </summary>
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// Gets called when the logic node gets executed.
        /// </summary>      
        public override void Execute()
        {
            // Inverts the current input on each run; there is no stored state.
            Output.Value = !Input.Value;
        }
    }
}
