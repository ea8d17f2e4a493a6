namespace LogicModule.Nodes
{
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// The operator is used to shield out pulses and pass on only valid signals.
    /// Example:
    ///  i = input
    ///  o = output
    ///  ON = ON operator setting
    ///  OFF = OFF operator setting
    ///  t = cycle time of the logic
    /// oo = lastOutputValue
    /// lastOutputValue = output value in last cycle
    /// Toggle   = !lastOutputvalue
    /// Ignore   = lastOutputValue
    ///  |                 Input                       |   Output
    ///  |                 i(t)                        |   o(t)
    ///  |t1                i(t)==true & ON==ON         |   o(t)=true
    ///  |                 i(t)==true & ON==Toggle     |   o(t)=!oo
    ///  |                 i(t)==true & ON==Ignore     |   o(t)=oo
    ///  |                                             |
    ///  |t2                i(t)==false & OFF==OFF     |   o(t)=false
    ///  |                 i(t)==false  & OFF==Toggle  |   o(t)=!oo
    ///  |                 i(t)==false  & OFF==Ignore  |   o(t)=oo
    /// </summary>
    public class Filter : LogicNodeBase
    {
        private readonly ITypeService typeService;

        /// <summary>
        /// Toggle reads this value, not Output, so it must be updated together with every write to
        /// Output.
        /// </summary>
        private bool lastOutputValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        /// <param name="context">The <see cref="INodeContext"/>.</param>
        public Filter(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            this.typeService = context.GetService<ITypeService>();
            // Starts as true, so a Toggle before any On or Off writes false on the first trigger.
            this.lastOutputValue = true;

            // creates output value
            this.Output = this.typeService.CreateBool("BINARY", "Output");

            this.Input = this.typeService.CreateBool("BINARY", "Input");

            string[] onOperatorEnumValues = { "On", "Ignore", "Toggle", };
            this.OnOperator = this.typeService.CreateEnum("OnOperatorType", "OnOperator", onOperatorEnumValues, "On");

            string[] offOperatorEnumValues = { "Off", "Ignore", "Toggle", };
            this.OffOperator = this.typeService.CreateEnum("OffOperatorType", "OffOperator", offOperatorEnumValues, "Off");

            this.Enabled = this.typeService.CreateBool("BINARY", "Enabled", true);
        }

        /// <summary>
        /// Gets the Input value.
        /// </summary>
        [Input(DisplayOrder = 1)]
        public BoolValueObject Input { get; private set; }

        /// <summary>
        /// Gets the Output value.
        /// </summary>
        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// This specifies the behavior on a positive edge between the step n-1 and n.
        /// <value>ON: FilterOutput := TRUE</value>
        /// <value>Ignore: FilterOutput := LastFilterOutput, no change.</value>
        /// <value>Toggle:FilterOutput := NOT LastFilterOutput.</value>
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 2)]
        public EnumValueObject OnOperator { get; private set; }

        /// <summary>
        /// This specifies the behavior on a negative edge between the step n-1 and n.
        /// <value>OFF: FilterOutput := FALSE</value>
        /// <value>Ignore: FilterOutput := LastFilterOutput, no change.</value>
        /// <value>Toggle: FilterOutput := NOT LastFilterOutput.</value>
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 3)]
        public EnumValueObject OffOperator { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the Filter node is enabled.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, DisplayOrder = 4)]
        public BoolValueObject Enabled { get; private set; }

        /// <summary>
        /// When the node is executed, the <see cref="Output"/> is set corresponded to the <see cref="Input"/>, <see cref="OnOperator"/> and <see cref="OffOperator"/> values.
        /// </summary>
        public override void Execute()
        {
            // An input that was not set in this cycle, or a disabled node, leaves Output and
            // lastOutputValue unchanged.
            if (this.Enabled.Value && this.Input.WasSet)
            {
                if (this.Input.Value)
                {
                    // Runs on every set true input, not only on a change from false. With Toggle,
                    // true, true flips the output twice.
                    switch (this.OnOperator.Value)
                    {
                        case "On":
                            {
                                this.Output.Value = true;
                                this.lastOutputValue = this.Output.Value;
                                break;
                            }

                        case "Toggle":
                            {
                                this.Output.Value = !this.lastOutputValue;
                                this.lastOutputValue = this.Output.Value;
                                break;
                            }

                        // Ignore writes nothing, so Output keeps whatever value it had before.
                        case "Ignore":
                            {
                                // do nothing, outpuvalue = lastoutput value
                                break;
                            }
                    }
                }
                else
                {
                    // Any OffOperator value other than the three listed matches no case and
                    // changes nothing.
                    switch (this.OffOperator.Value)
                    {
                        case "Off":
                            {
                                this.Output.Value = false;
                                this.lastOutputValue = this.Output.Value;
                                break;
                            }

                        case "Toggle":
                            {
                                this.Output.Value = !this.lastOutputValue;
                                this.lastOutputValue = this.Output.Value;
                                break;
                            }

                        case "Ignore":
                            {
                                // do nothing, outpuvalue = lastoutput value
                                break;
                            }
                    }
                }
            }
        }
    }
}
