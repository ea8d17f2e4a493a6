/*
 * Mirrors a data point's value on an output port. The output is registered for events on the data
 * point's address at startup, and the node can also read the value on startup or when the trigger
 * input is set to true. Assigning the data point rebuilds the output and trigger ports to match
 * the data point's type. Failed reads leave the output unchanged.
 */
namespace LogicModule.Nodes
{
    using System;
    using LogicModule.Nodes.Helpers;
    using LogicModule.ObjectModel;
    using LogicModule.ObjectModel.TypeSystem;

    public sealed class DatapointEvent : LogicNodeBase, IDisposable
    {
        private readonly IDataPointService datapointService;

        public DatapointEvent(INodeContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var typeService = context.GetService<ITypeService>();
            this.datapointService = context.GetService<IDataPointService>();
            ReadOnStartup = typeService.CreateBool("BOOL", "ReadOnStartup", true);
            Output = typeService.CreateValueObject("ANY", "Output", null);
            Datapoint = (DataPointValueObject)typeService.CreateValueObject("DATAPOINT", "datapoint", null);
            Datapoint.AcceptedAccessTypes = DataPointAccess.ReadWrite;
            // Each time a data point is assigned, Output is replaced by an object typed from that
            // data point, and Trigger is recreated as false.
            Datapoint.ValueSet += (s, e) =>
                {
                    Output = DatapointHelpers.CreateValueObjectFromDatapoint(context, Datapoint, "Output");
                    Trigger = typeService.CreateBool("BINARY", "Trigger", false);
                };
        }

        [Output(IsRequired = true)]
        public IValueObject Output { get; set; }
        [Input(IsInput = false, InitOrder = 3, DisplayOrder = 2, IsDefaultShown = false)]
        public BoolValueObject Trigger { get; set; }
        [Parameter(AsTitle = true, InitOrder = 2, DisplayOrder = 1, IsDefaultShown = false)]
        public DataPointValueObject Datapoint { get; private set; }
        [Parameter(InitOrder = 1, DisplayOrder = 3, IsDefaultShown = false)]
        public BoolValueObject ReadOnStartup { get; private set; }

        public override void Startup()
        {
            var address = Datapoint.Value.Address;
            // Registration comes before the optional read, so the value read next is only a
            // fallback.
            datapointService.RegisterEvent(address, Output);
            try
            {
                if (ReadOnStartup.HasValue && ReadOnStartup.Value)
                {
                    // The read runs only if the access type includes the Read flag, so write-only
                    // data points are never read here.
                    if ((Datapoint.Value.AccessType & DataPointAccess.Read) == DataPointAccess.Read)
                    {
                        object value = datapointService.GetValue(Datapoint.Value.Address, Output.PortType);
                        if (value != null)
                        {
                            // A value already set in this cycle, for example by an event, is kept
                            // rather than overwritten by the read.
                            if (!Output.HasValue || !Output.WasSet)
                            {
                                Output.Value = value;
                            }
                        }
                    }
                }
            }
            catch (CommunicationException)
            {
            }
        }

        public override void Execute()
        {
            try
            {
                // WasSet ensures a read happens only when true was just written, not on every
                // Execute while Trigger stays true.
                if (Trigger.HasValue && Trigger.Value && Trigger.WasSet)
                {
                    object value = datapointService.GetValue(Datapoint.Value.Address, Output.PortType);
                    if (value != null)
                    {
                        if (!Output.HasValue || !Output.WasSet)
                        {
                            Output.Value = value;
                        }
                    }
                }
            }
            catch (CommunicationException)
            {
            }
        }

        public void Dispose()
        {
            // Unregisters using the same Output object that Startup registered.
            datapointService.UnregisterEvent(Output);
        }
    }
}
