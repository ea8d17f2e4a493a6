using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public  class NotGate : LogicGateBase
    {
        /// <summary>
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
                Input = typeService.CreateBool("BINARY",InputPrefix);
            }
        }

        [Input]
        public BoolValueObject Input { get; private set; }

        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        public override void Execute()
        {
            // Output is always the inverse of the single input.
            Output.Value = !Input.Value;
        }
    }
}
