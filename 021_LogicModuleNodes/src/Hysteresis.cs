namespace LogicModule.Nodes
{
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// The hysteresis block switches the Output to true if the trigger value is greater than the upper threshold.
    /// It passes back the cycle if the trigger value is smaller than the lower threshold:
    /// <code>
    /// current = false
    /// if (trigger value &lt; lowerThreshold) then
    ///    current = false
    /// if (trigger value &gt; upperThreshold) then
    ///    current = true
    /// return current
    /// </code>
    /// </summary>
    public class Hysteresis : LogicNodeBase
    {
        private readonly ITypeService typeService;

        /// <summary>
        /// Remembered switching state. It only changes when a threshold is crossed, so values
        /// between the thresholds keep the previous state.
        /// </summary>
        private bool current;

        /// <summary>
        /// Initializes a new instance of the <see cref="Hysteresis"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public Hysteresis(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            this.typeService = context.GetService<ITypeService>();

            this.current = false;

            this.Output = this.typeService.CreateBool("BOOL", "Output");

            this.Trigger = this.typeService.CreateDouble("NUMBER", "Trigger");

            this.LowerThreshold = this.typeService.CreateDouble("NUMBER", "LowerThreshold", 0);
            // Constrained keeps each threshold inside the bounds that Startup sets from the other
            // one.
            this.LowerThreshold.OutOfRangeBehavior = OutOfRangeBehavior.Constrained;
            
            this.UpperThreshold = this.typeService.CreateDouble("NUMBER", "UpperThreshold", 0);
            this.UpperThreshold.OutOfRangeBehavior = OutOfRangeBehavior.Constrained;
        }

        /// <summary>
        /// Gets the trigger value.
        /// </summary>
        [Input(DisplayOrder = 1)]
        public DoubleValueObject Trigger { get; private set; }

        /// <summary>
        /// Gets the lower threshold. If the trigger value is lower, than the threshold the Output is false.
        /// The lower threshold must be smaller than the upper threshold.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, DisplayOrder = 3)]
        public DoubleValueObject LowerThreshold { get; private set; }

        /// <summary>
        /// Gets the upper threshold. If the trigger value is greater, than the threshold the Output is true.
        /// The upper threshold must be greater than the lower threshold.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, DisplayOrder = 2)]
        public DoubleValueObject UpperThreshold { get; private set; }

        /// <summary>
        /// Gets the Output calculated from <see cref="Trigger"/> compared with <see cref="LowerThreshold"/> and <see cref="UpperThreshold"/>.
        /// </summary>
        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        /// <summary>
        ///   Initializes the node.
        ///   All bindings of properties should be done here because the <see cref="INodeContext" /> is valid here.
        /// </summary>
        public override void Startup()
        {
            // Each threshold bounds the other. Setting lower to 10 raises the upper minimum to 10,
            // and setting upper to 20 lowers the lower maximum to 20.
            this.LowerThreshold.ValueSet += (sender, args) =>
                {
                    if (this.LowerThreshold.HasValue)
                    {
                        this.UpperThreshold.MinValue = this.LowerThreshold.Value;
                    }
                };

            this.UpperThreshold.ValueSet += (sender, args) =>
                {
                    if (this.UpperThreshold.HasValue)
                    {
                        this.LowerThreshold.MaxValue = this.UpperThreshold.Value;
                    }
                };
        }

        /// <summary>
        /// Validates the current object. If the validation fails, the error message is shown in UI.
        /// </summary>
        /// <param name="language">The current system language.</param>
        /// <returns>
        /// A <see cref="ValidationResult" /> instance.
        /// </returns>
        public override ValidationResult Validate(string language)
        {
            if (this.LowerThreshold.HasValue && this.UpperThreshold.HasValue)
            {
                // Equal thresholds pass. The node then switches on above that value and off below
                // it.
                if (this.LowerThreshold.Value > this.UpperThreshold.Value)
                {
                    return new ValidationResult { HasError = true, Message = this.Localize(language, "HysteresisValidationErrorMessage") };
                }
            }

            return base.Validate(language);
        }

        /// <summary>
        /// When the node is executed, the evaluation is performed as described above.
        /// </summary>
        public override void Execute()
        {
            if (this.Trigger.WasSet && this.LowerThreshold.HasValue && this.UpperThreshold.HasValue)
            {
                // With lower 10 and upper 20, the output switches off only below 10 and on only
                // above 20. A trigger of 15 keeps the previous state.
                if (this.current && this.Trigger.Value < this.LowerThreshold.Value)
                {
                    this.current = false;
                }
                else if ((!this.current) && this.Trigger.Value > this.UpperThreshold.Value)
                {
                    this.current = true;
                }

                // Written only when the trigger was set and both thresholds have values. Otherwise
                // Output keeps its last value.
                this.Output.Value = this.current;
            }
        }
    }
}
