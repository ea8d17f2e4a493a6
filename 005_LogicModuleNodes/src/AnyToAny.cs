/*
 * Passes a value of any type straight through. Each time the node executes, its single Any input
 * is copied to its required Any output.
 */
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	public class AnyToAny : LogicNodeBase
	{
		public AnyToAny(INodeContext context)
			: base(context)
		{
			context.ThrowIfNull("context");
			var typeService = context.GetService<ITypeService>();

			Input = typeService.CreateAny(id: "ANY", name: "Input");
			Output = typeService.CreateAny(id: "ANY", name: "Output");
		}

		[Input]
		public AnyValueObject Input { get; private set; }

		[Output(IsRequired = true)]
		public AnyValueObject Output { get; private set; }

		public override void Execute()
		{
		    // There is no WasSet check, so the output takes the input's current value on every
		    // run.
		    Output.Value = Input.Value;
		}
	}
}
