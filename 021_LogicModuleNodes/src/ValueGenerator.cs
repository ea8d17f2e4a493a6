using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// This is the value generator node.
    /// </summary>
    public class ValueGenerator : LogicNodeBase
    {
        private readonly ITypeService typeService;

        /// <summary>
        /// Initializes a new instance of the ValueGenerator class.
        /// </summary>
        /// <param name="context"><see cref="INodeContext"/></param>
        public ValueGenerator(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");
            this.typeService = context.GetService<ITypeService>();
            this.Output = this.typeService.CreateAny("ANY", "Output");
            this.Trigger = this.typeService.CreateBool("BINARY", "Trigger");
            this.Value = this.typeService.CreateAny("ANY", "Value");
            // Output and Value are registered as one shared type, so the editor gives both the
            // same concrete type when one of them is bound.
            context.GetService<IEditorService>().RegisterSharedType(this, this.Output, this.Value);
        }

        /// <summary>
        /// Gets the Trigger.
        /// <see cref="BoolValueObject"/>Default value is NULL.
        /// </summary>
        [Input]
        public BoolValueObject Trigger { get; private set; }

        /// <summary>
        /// Gets the Value.
        /// <see cref="AnyValueObject"/>Default value is NULL.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false)]
        public AnyValueObject Value { get; private set; }

        /// <summary>
        /// Gets the Output.
        /// <see cref="AnyValueObject"/>Default value is NULL.
        /// </summary>
        [Output(IsRequired = true)]
        public AnyValueObject Output { get; private set; }

        /// <summary>
        /// Executes the logic of this node.
        /// </summary>
        public override void Execute()
        {
            // The stored value is sent only on a rising or true Trigger that was set in this run.
            // A false trigger, or a Value with nothing set, leaves the Output unchanged.
            if (this.Trigger.WasSet && this.Trigger.Value && this.Value.HasValue)
            {
                this.Output.Value = this.Value.Value;
            }
        }
    }
}
