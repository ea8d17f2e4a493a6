namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{
    /// <summary>
    /// Represents a ExpectedChannelRef object which is a part of a component.
    /// </summary>
    public interface IExpectedChannelRef
    {
        /// <summary>
        /// Gets the name of the expected channelRef.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value of the expected channelRef.
        /// </summary>
        string Value { get; }

    }
}
