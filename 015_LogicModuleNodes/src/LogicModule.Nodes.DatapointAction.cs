using System;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    ///   Writes a value to a datapoint
    /// </summary>
    public class DatapointAction : LogicNodeBase
    {
        /// <summary>
        /// Resolved once in the constructor and reused by every Execute call.
        /// </summary>
        private readonly IDataPointService datapointService;

        /// <summary>
        ///   Initializes a new instance of the <see cref="DatapointAction" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="System.ArgumentNullException">context</exception>
        public DatapointAction(INodeContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            ITypeService typeService = context.GetService<ITypeService>();
            this.datapointService = context.GetService<IDataPointService>();

            // Starts as an untyped input so a value can be wired before any datapoint is chosen.
            this.Input = typeService.CreateAny("ANY", "Input", null);

            this.Datapoint = (DataPointValueObject)typeService.CreateValueObject("DATAPOINT", "datapoint", null);
            // Only datapoints that accept writes can be selected.
            this.Datapoint.AcceptedAccessTypes = DataPointAccess.Write;

            // Choosing a datapoint replaces Input with a value object matching that datapoint's
            // type, so the old Input object and its type are dropped.
            this.Datapoint.ValueSet += (s, e) => { this.Input = DatapointHelpers.CreateValueObjectFromDatapoint(context, this.Datapoint, "Input"); };
        }

        /// <summary>
        ///   Input to be written to the datapoint
        /// </summary>
        [Input(IsRequired = true, InitOrder = 2)]
        public IValueObject Input { get; set; }

        /// <summary>
        ///   Selected datapoint
        /// </summary>
        [Parameter(IsDefaultShown = false, AsTitle = true, InitOrder = 1)]
        public DataPointValueObject Datapoint { get; set; }

        /// <summary>
        ///   Called when the node needs to update it's enabled status and outputs.
        /// </summary>
        public override void Execute()
        {
            // Communication failures are swallowed so a failed write doesn't stop the node; other
            // exceptions still propagate.
            try
            {
                // Relies on a datapoint having been selected; Datapoint.Value is read without a
                // check.
                this.datapointService.SetValue(this.Datapoint.Value.Address, this.Input);
            }
            catch (CommunicationException)
            {
            }
        }
    }
}
