using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Logic node representing a logic NOT gate.
    /// </summary>
    public  class NotGate : LogicGateBase
    {
        /// <summary>
        /// Creates a new instance of the logic node.
        /// With a null context no value objects are created, so Execute would then fail on null
        /// Input or Output.
        /// </summary>
        public NotGate(INodeContext context)
        {
            if (context != null)
            {
                // Get a TypeService to create value objects
                var typeService = context.GetService<ITypeService>();

                // Create value objects using the factory.
                Output = typeService.CreateBool("BINARY","Output");
                // The single input uses InputPrefix alone as its name, with no index.
                Input = typeService.CreateBool("BINARY",InputPrefix);
            }
        }

        /// <summary>
        /// Input.
        /// </summary>
        [Input]
        public BoolValueObject Input { get; private set; }

        /// <summary>
        /// Output.
        /// </summary>
        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// Gets called when the logic node gets executed.
        /// </summary>      
        public override void Execute()
        {
            // Output is always the inverse of the single input.
            Output.Value = !Input.Value;
        }
    }
}
