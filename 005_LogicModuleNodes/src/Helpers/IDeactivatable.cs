using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	/// <summary>
	/// Node with a choice of what it does when it gets deactivated; the value port exists for the ...AndSend actions.
	/// </summary>
	public interface IDeactivatable<T>
		where T : IValueObject
	{
		EnumValueObject DeactivateAction { get; set; }

		T DeactivateValue { get; set; }
	}
}
