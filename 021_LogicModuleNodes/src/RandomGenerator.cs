namespace LogicModule.Nodes
{
    using System;
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// Generates a random integer. The reset behavior is not defined.
    /// </summary>
    public class RandomGenerator : LogicNodeBase
    {
        private readonly ITypeService typeService;

        private readonly Random random;

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomGenerator"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public RandomGenerator(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            this.typeService = context.GetService<ITypeService>();

            // One instance is kept for the node's lifetime, so repeated triggers continue the same
            // sequence.
            this.random = new Random();

            this.Output = this.typeService.CreateInt("INTEGER", "Output");
            this.Trigger = this.typeService.CreateBool("BINARY", "Trigger");
            this.MinValue = this.typeService.CreateInt("INTEGER", "MinValue");
            this.MaxValue = this.typeService.CreateInt("INTEGER", "MaxValue");

            var editorService = context.GetService<IEditorService>();
            // Min, Max and Output share one type, so connecting one of them fixes the type for all
            // three.
            editorService.RegisterSharedType(this, this.Output, this.MinValue, this.MaxValue);
        }

        /// <summary>
        /// Gets the Trigger signal.
        /// </summary>
        [Input]
        public BoolValueObject Trigger { get; private set; }

        /// <summary>
        /// Gets the MinValue of random number (including).
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false)]
        public IntValueObject MinValue { get; private set; }

        /// <summary>
        /// Gets the MaxValue of random number (including).
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false)]
        public IntValueObject MaxValue { get; private set; }

        /// <summary>
        /// Gets the generated random integer.
        /// </summary>
        [Output(IsRequired = true)]
        public IntValueObject Output { get; private set; }

        /// <summary>
        /// When the node is executed, the <see cref="Output"/> is set to generated random number between <see cref="MinValue"/> and <see cref="MaxValue"/>.
        /// </summary>
        public override void Execute()
        {
            // Only a true trigger set in this cycle with Min not above Max produces a number.
            // Otherwise Output keeps its last value.
            if (this.Trigger.WasSet && this.Trigger.Value && this.MinValue.HasValue && this.MaxValue.HasValue && this.MinValue.Value <= this.MaxValue.Value)
            {
                // Random.Next excludes its upper bound, so 1 is added to include MaxValue. With
                // Min 1 and Max 6 the result is 1 to 6. At int.MaxValue the addition overflows,
                // and the arguments then fail Random's range check.
                this.Output.Value = this.random.Next(this.MinValue.Value, this.MaxValue.Value + 1);
            }
        }
    }
}
