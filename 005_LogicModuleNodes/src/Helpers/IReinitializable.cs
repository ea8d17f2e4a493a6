using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	/// <summary>
	/// Node with optional Restart and Reinitialize inputs, shown when their Has... parameter is Yes.
	/// </summary>
	public interface IReinitializable
	{
		BoolValueObject Restart { get; set; }

		BoolValueObject Reinitialize { get; set; }

		EnumValueObject HasRestartInput { get; set; }

		EnumValueObject HasReinitializeInput { get; set; }
	}
}
