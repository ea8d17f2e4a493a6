namespace LogicModule.Nodes
{
    using System.Collections.Generic;
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// The demultiplexer chooses its output out of <see cref="Inputs"/> with the <see cref="SelectedInput"/> number.
    /// </summary>
    public class Demultiplexer : LocalizablePrefixLogicNodeBase
    {
        private readonly IEditorService editorService;

        /// <summary>
        /// Initializes a new instance of the <see cref="Demultiplexer"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public Demultiplexer(INodeContext context)
            : base(context, "Input")
        {
            // A null context fails here, before any service lookup or value object creation.
            context.ThrowIfNull("context");

            var typeService = context.GetService<ITypeService>();
            this.editorService = context.GetService<IEditorService>();

            // The list starts empty and is grown to NumberOfInputs entries by the counter
            // connection below.
            this.Inputs = new List<AnyValueObject>();
            this.SelectedInput = typeService.CreateInt("INTEGER", "SelectedInput");
            this.Output = typeService.CreateAny("ANY", "Output");
            this.Enabled = typeService.CreateBool("BINARY", "Enabled", true);
            this.NumberOfInputs = typeService.CreateInt("INTEGER", "NumberOfInputs", 2);
            // The counter is held between 2 and 99, so at least two inputs always exist once the
            // list follows the counter.
            this.NumberOfInputs.MinValue = 2;
            this.NumberOfInputs.MaxValue = 99;
          
            // Demultiplexer.Inputs are connected to the NumberOfInputs.
            ListHelpers.ConnectListToCounter<AnyValueObject>(
                this.Inputs,
                this.NumberOfInputs,
                ListHelpers.GetValueObjectCreator(typeService, "ANY", "Input"),
                null,
                this.RefreshSameType);

            // Runs once here so the output and the initial inputs share a type before any counter
            // change fires the callback.
            this.RefreshSameType();
        }

        /// <summary>
        /// When the node is executed, the <see cref="Output"/> is connected with the <see cref="SelectedInput"/> and one of the <see cref="Inputs"/>.
        /// </summary>
        public override void Execute()
        {
            // The index is checked against NumberOfInputs before the list is read, so a negative
            // or too large selection leaves Output unchanged rather than throwing. An input that
            // was not set in this cycle also leaves Output unchanged.
            if (this.Enabled.Value && this.SelectedInput.HasValue && this.SelectedInput.Value >= 0 &&
            this.SelectedInput.Value < this.NumberOfInputs.Value && this.Inputs[this.SelectedInput.Value].WasSet)
            {
                // Output keeps its last value whenever the condition above fails, including when
                // Enabled is false.
                this.Output.Value = this.Inputs[this.SelectedInput.Value].Value;
            }
        }

        /// <summary>
        /// If the NumberOfInputs is changed, the <see cref="Inputs"/> are updated accordingly.
        /// </summary>
        [Parameter(IsDefaultShown = false, InitOrder = 1, DisplayOrder = 4)]
        public IntValueObject NumberOfInputs { get; private set; }

        /// <summary>
        /// Gets the <see cref="Inputs"/>, that will switched to <see cref="Output"/>.
        /// </summary>
        [Input(InitOrder = 2, DisplayOrder = 1)]
        public IList<AnyValueObject> Inputs { get; private set; }

        /// <summary>
        /// Gets the index of the selected <see cref="Inputs"/>.
        /// </summary>
        [Input(InitOrder = 3, DisplayOrder = 2)]
        public IntValueObject SelectedInput { get; private set; }

        /// <summary>
        /// Gets the output of the node.
        /// </summary>
        [Output(IsRequired = true)]
        public AnyValueObject Output { get; private set; }

        /// <summary>
        /// Gets the condition if the block has to be executed. If the value is false, the block won't be executed - standard: true.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, InitOrder = 4, DisplayOrder = 3)]
        public BoolValueObject Enabled { get; private set; }

        /// <summary>
        /// Output and every current input are registered as one shared type group, so connecting
        /// one of them fixes the type for all.
        /// </summary>
        private void RefreshSameType()
        {
            var valueObjects = new List<IValueObject>();
            valueObjects.Add(this.Output);
            valueObjects.AddRange(this.Inputs);

            // Clearing first drops registrations for inputs that were removed when the counter
            // shrank.
            this.editorService.ClearAllSharedTypeRegistration(this);
            this.editorService.RegisterSharedType(this, valueObjects.ToArray());
        }
    }
}
