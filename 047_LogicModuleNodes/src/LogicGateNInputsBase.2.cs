using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Base class for multiple input logic gates with a custom number of inputs.
    /// </summary>
    public abstract class LogicGateNInputsBase : LocalizablePrefixLogicNodeBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Context is checked in extension method")]
        protected LogicGateNInputsBase(INodeContext context)
            : base(context, "Input")
        {
            // Rejects a null context before the type service is requested from it.
            context.ThrowIfNull("context");
            var typeService = context.GetService<ITypeService>();
            Output = typeService.CreateBool("BINARY", "Output");

            Inputs = new List<BoolValueObject>();
            // Starts at two inputs; the counter's value drives how many input objects exist.
            InputCount = typeService.CreateInt("INTEGER", "InputCount", 2);
            // Limits of 2 to 99 keep every gate with at least two inputs and cap the list length.
            InputCount.MinValue = 2;
            InputCount.MaxValue = 99;

            // Keeps the Inputs list sized to InputCount, creating each new input as a BINARY value
            // named with InputPrefix.
            Inputs.ConnectListToCounter(InputCount, ListHelpers.GetValueObjectCreator(typeService, "BINARY", this.InputPrefix));
        }

        /// <summary>
        /// Output.
        /// </summary>
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// Inputs.
        /// </summary>
        public IList<BoolValueObject> Inputs { get; private set; }

        /// <summary>
        /// Input counter.
        /// </summary>
        public IntValueObject InputCount { get; private set; }
    }
}
