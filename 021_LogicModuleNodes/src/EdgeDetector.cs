namespace LogicModule.Nodes
{
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// EdgeDetector analyzes the incoming signals and signalizes, if a specific signal edge <see cref="RisingEdge"/> or <see cref="FallingEdge"/> occurs.
    /// Edge Detection Modes:
    /// Edge at first signal: EdgeDetector starts on first evaluation and sets the corresponding blocking bit (rising edge or falling edge) if necessary.
    /// Edge at first different signal: EdgeDetector starts on first evaluation and does not trigger a blocking bit.
    /// </summary>
    public class EdgeDetector : LogicNodeBase
    {
        /// <summary>
        /// The StartMode values.
        /// </summary>
        public const string StartModeValueEdgeAtFirstSignal = "EdgeAtFirstSignal";
        public const string StartModeValueEdgeAtDifferentSignal = "EdgeAtDifferentSignal";

        private readonly ITypeService typeService;

        /// <summary>
        /// Null until the first Execute, which is how the start mode branch knows no previous value
        /// exists.
        /// </summary>
        private bool? lastValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgeDetector"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public EdgeDetector(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            this.typeService = context.GetService<ITypeService>();

            this.Input = this.typeService.CreateBool("BINARY", "Input");
            this.RisingEdge = this.typeService.CreateBool("BINARY", "RisingEdge");
            this.FallingEdge = this.typeService.CreateBool("BINARY", "FallingEdge");

            this.StartMode = typeService.CreateEnum(
                "EdgeDetectorStartMode",
                "StartMode",
                new[] { StartModeValueEdgeAtFirstSignal, StartModeValueEdgeAtDifferentSignal },
                StartModeValueEdgeAtFirstSignal);
        }

        /// <summary>
        /// Gets the input signal, that will be analyzed.
        /// </summary>
        [Input(IsRequired = true)]
        public BoolValueObject Input { get; private set; }

        /// <summary>
        /// Gets the start mode of edge detection: EdgeAtFirstSignal or EdgeAtDifferentSignal.
        /// </summary>
        [Parameter(IsRequired = true, IsDefaultShown = false)]
        public EnumValueObject StartMode { get; private set; }

        /// <summary>
        /// Gets the rising edge output, that will be set to true if a rising edge was detected.
        /// </summary>
        [Output(DisplayOrder = 1)]
        public BoolValueObject RisingEdge { get; private set; }

        /// <summary>
        /// Gets the falling edge output, that will be set to true if a falling edge was detected.
        /// </summary>
        [Output(DisplayOrder = 2)]
        public BoolValueObject FallingEdge { get; private set; }

        /// <summary>
        /// When the node is executed, the output signals (<see cref="RisingEdge"/> or <see cref="FallingEdge"/> are set
        /// if the specific edge was detected.
        /// </summary>
        public override void Execute()
        {
            bool currentValue = this.Input.Value;

            if (this.lastValue.HasValue)
            {
                // A rising edge needs false followed by true. An unchanged input sets neither
                // output.
                if (!this.lastValue.Value && currentValue)
                {
                    // Outputs are only ever set to true here. Execute never resets them to false.
                    this.RisingEdge.Value = true;
                }
                else if (this.lastValue.Value && !currentValue)
                {
                    this.FallingEdge.Value = true;
                }
            }
            else
            {
                // With EdgeAtFirstSignal the first evaluation counts as an edge: a true input
                // gives RisingEdge, a false input gives FallingEdge. With EdgeAtDifferentSignal
                // the first evaluation only records the value.
                if (this.StartMode.Value.Equals(StartModeValueEdgeAtFirstSignal))
                {
                    if (currentValue)
                    {
                        this.RisingEdge.Value = true;
                    }
                    else
                    {
                        this.FallingEdge.Value = true;
                    }
                }
            }

            // Stored on every run, so the next call compares against this cycle's input.
            this.lastValue = currentValue;
        }
    }
}
