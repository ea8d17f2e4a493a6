/*
 * Provides the shared members for gates with a variable number of boolean inputs: one BINARY
 * output, an input list, and an INTEGER parameter that counts the inputs and is limited to 2
 * through 99. The constructor links the list to the counter through a creator of BINARY value
 * objects. Derived gates only implement Execute, reading Inputs and writing Output.
 */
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
    public  abstract  class LogicGateNInputsBase : LocalizablePrefixLogicNodeBase
    {
        /// <summary>
        /// This prefix is passed both to the base constructor and to the input creator.
        /// </summary>
        private const string InputPrefix = "Input";

        /// <summary>
        /// Output.
        /// </summary>
        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// Inputs.
        /// </summary>
        [Input(InitOrder = 2, DisplayOrder = 1, IsRequired = true)]
        public IList<BoolValueObject> Inputs { get; private set; }

        /// <summary>
        /// Input counter.
        /// </summary>
        [Parameter(IsDefaultShown = false, InitOrder = 1, DisplayOrder = 2)]
        public IntValueObject InputCount { get; private set; }

        /// <summary>
        /// Each derived gate computes Output from the current Inputs here.
        /// </summary>
        public abstract override void Execute();


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Context is checked in extension method")]
        protected LogicGateNInputsBase(INodeContext context)
            : base(context, InputPrefix)
        {
            // Throw argument if null
            context.ThrowIfNull("context");
            var typeService = context.GetService<ITypeService>();

            // object creation
            Output = typeService.CreateBool("BINARY","Output");
            // The list starts empty; its entries are supplied by the ConnectListToCounter call
            // below.
            Inputs = new List<BoolValueObject>();
            InputCount = typeService.CreateInt("INTEGER", "InputCount", 2);
            // The default of 2 set above lies inside these bounds.
            InputCount.MinValue = 2;
            InputCount.MaxValue = 99;

            Inputs.ConnectListToCounter(InputCount, ListHelpers.GetValueObjectCreator(typeService, "BINARY", InputPrefix, false));
        }
    }
}
