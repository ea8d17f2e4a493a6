/*
 * A change action carried as a string Value that can be compared for equality with other change
 * actions.
 */
namespace Selsatia.Service.Configuration.Event
{
    public interface IChangeEventAction : System.IEquatable<IChangeEventAction>
    {
        string Value { get; }
    }
}
