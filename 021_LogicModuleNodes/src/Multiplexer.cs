namespace LogicModule.Nodes
{
    using System.Collections.Generic;
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// The multiplexer passes on the input to one of its <see cref="Outputs"/> according to the <see cref="SelectedOutput"/>.
    /// </summary>
    public class Multiplexer : LocalizablePrefixLogicNodeBase
    {
        private readonly IEditorService editorService;

        /// <summary>
        /// Initializes a new instance of the <see cref="Multiplexer"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public Multiplexer(INodeContext context)
            : base(context, "Output")
        {
            context.ThrowIfNull("context");

            var typeService = context.GetService<ITypeService>();
            this.editorService = context.GetService<IEditorService>();

            this.Input = typeService.CreateAny("ANY", "Input");
            this.SelectedOutput = typeService.CreateInt("INTEGER", "SelectedOutput");
            // The list starts empty and is grown to NumberOfOutputs entries by the counter
            // connection below.
            this.Outputs = new List<AnyValueObject>();

            this.Enabled = typeService.CreateBool("BINARY", "Enabled", true);

            this.NumberOfOutputs = typeService.CreateInt("INTEGER", "NumberOfOutputs", 2);
            // At least two outputs and at most 99 can exist.
            this.NumberOfOutputs.MinValue = 2;
            this.NumberOfOutputs.MaxValue = 99;

            // Multiplexer.Outputs are connected to the NumberOfOutputs.
            ListHelpers.ConnectListToCounter<AnyValueObject>(
                this.Outputs,
                this.NumberOfOutputs,
                ListHelpers.GetValueObjectCreator(typeService, "ANY", "Output"),
                null,
                this.RefreshSameType);

            // Registers the initial input and outputs as one shared type before any counter change
            // fires the callback.
            this.RefreshSameType();
        }

        /// <summary>
        /// Gets the input, that will switched to <see cref="Outputs"/>.
        /// </summary>
        [Input(InitOrder = 2, DisplayOrder = 1)]
        public AnyValueObject Input { get; private set; }

        /// <summary>
        /// Gets the index of the selected <see cref="Outputs"/>.
        /// </summary>
        [Input(InitOrder = 3, DisplayOrder = 2)]
        public IntValueObject SelectedOutput { get; private set; }

        /// <summary>
        /// Gets the outputs of the node.
        /// </summary>
        [Output(IsRequired = true)]
        public IList<AnyValueObject> Outputs { get; private set; }

        /// <summary>
        /// Gets the condition if the block has to be executed. If the value is false, the block won't be executed - standard: true.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, InitOrder = 4, DisplayOrder = 3)]
        public BoolValueObject Enabled { get; private set; }

        /// <summary>
        /// If the NumberOfOutputs is changed, the <see cref="Outputs"/> are updated accordingly.
        /// </summary>
        [Parameter(IsDefaultShown = false, InitOrder = 1, DisplayOrder = 4)]
        public IntValueObject NumberOfOutputs { get; private set; }

        /// <summary>
        /// When the node is executed, the <see cref="Outputs"/> is connected with the <see cref="SelectedOutput"/> and the <see cref="Input"/>.
        /// </summary>
        public override void Execute()
        {
            // An index outside 0 to NumberOfOutputs minus 1 writes nothing instead of throwing.
            if (this.Enabled.Value && this.Input.WasSet && this.SelectedOutput.HasValue && this.SelectedOutput.Value >= 0 &&
                this.SelectedOutput.Value < this.NumberOfOutputs.Value)
            {
                // Only the selected output is written. The other outputs keep their previous
                // values.
                this.Outputs[this.SelectedOutput.Value].Value = this.Input.Value;
            }
        }

        /// <summary>
        /// Input and all current outputs share one type. Clearing first drops outputs removed by a
        /// smaller counter.
        /// </summary>
        private void RefreshSameType()
        {
            var valueObjects = new List<IValueObject>();
            valueObjects.Add(this.Input);
            valueObjects.AddRange(this.Outputs);

            this.editorService.ClearAllSharedTypeRegistration(this);
            this.editorService.RegisterSharedType(this, valueObjects.ToArray());
        }
    }
}
