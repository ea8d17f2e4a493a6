using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	/// <summary>
	/// Node that can send a value when it gets activated; the value port exists while the action is on.
	/// </summary>
	public interface IActivatable<T>
		where T : IValueObject
	{
		BoolValueObject ActivateAction { get; set; }

		T ActivateValue { get; set; }
	}

	/// <summary>
	/// Node that can send a value when it gets activated, with an action of its own type (e.g. a Yes/No choice).
	/// </summary>
	public interface IActivatable<TAction, TValue>
		where TAction : IValueObject
		where TValue : IValueObject
	{
		TAction ActivateAction { get; set; }

		TValue ActivateValue { get; set; }
	}
}
