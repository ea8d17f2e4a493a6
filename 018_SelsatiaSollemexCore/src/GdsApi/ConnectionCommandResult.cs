using System.Text;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.GdsApi;

/// <summary>
/// Result of a device connection command.
/// </summary>
/// <typeparam name="T"></typeparam>
public class ConnectionCommandResult<T>(ConnectionCommandResultState state) : IConnectionCommandResult<T>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionCommandResult{T}"/> class.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="state">The state.</param>
    public ConnectionCommandResult(T result, ConnectionCommandResultState state = ConnectionCommandResultState.Succeeded) : this(state)
        => Result = result;

    /// <summary>
    /// Gets the result.
    /// </summary>
    public T Result { get; }

    /// <summary>
    /// Gets the state.
    /// </summary>
    public ConnectionCommandResultState State { get; } = state;

    /// <summary>
    /// Gets a value indicating whether this <see cref="ConnectionCommandResult{T}"/> is success.
    /// </summary>
    /// <value>
    /// <c>true</c> if success; otherwise, <c>false</c>.
    /// </value>
    public bool Success => ConnectionCommandResultState.Succeeded.Equals(State);

    /// <summary>
    /// Gets a value indicating whether this instance is user canceled.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is user canceled; otherwise, <c>false</c>.
    /// </value>
    public bool IsUserCanceled => ConnectionCommandResultState.UserCanceled.Equals(State);

    /// <summary>
    /// Gets a value indicating whether [transport layer failure].
    /// </summary>
    /// <value>
    /// <c>true</c> if [transport layer failure]; otherwise, <c>false</c>.
    /// </value>
    public bool TransportLayerFailure => ConnectionCommandResultState.TransportLayerFailure.Equals(State);

    /// <summary>
    /// Gets a value indicating whether [communication prohibited].
    /// </summary>
    /// <value>
    /// <c>true</c> if [communication prohibited]; otherwise, <c>false</c>.
    /// </value>
    public bool CommunicationProhibited => ConnectionCommandResultState.CommunicationProhibited.Equals(State);

    /// <summary>
    /// Gets a value indicating whether [resource unavailable].
    /// </summary>
    /// <value>
    /// <c>true</c> if [resource unavailable]; otherwise, <c>false</c>.
    /// </value>
    public bool ResourceUnavailable => ConnectionCommandResultState.ResourceUnavailable.Equals(State);

    /// <inheritdoc />
    public override string ToString()
    {
        // ToString reports only State, never Result, so the content of a device answer does not
        // reach logs through this method. The text always starts with the interface name, whatever
        // T is.
        StringBuilder result = new StringBuilder();
        result.Append("IConnectionCommandResult - ");
        // The state is followed by a trailing space that stays in the returned text, so any
        // comparison against this string must include it.
        result.Append($"State: {State} ");
        return result.ToString();
    }
}
