namespace Selsatia.Sollemex.Core.Contracts.WorkInProgress
{
    /// <summary>
    /// All three are nullable; null leaves the decision open rather than allowing or blocking it.
    /// </summary>
    public interface ISupportedActions
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance can call CloseProject command.
        /// </summary>
        /// <value><c>true</c> if this instance can call CloseProject command; otherwise, <c>false</c>.</value>
        bool? CanCloseProject { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can call CloseObvobex command.
        /// </summary>
        /// <value><c>true</c> if this instance can call CloseObvobex command; otherwise, <c>false</c>.</value>
        bool? CanCloseObvobex { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can call Open new window command.
        /// </summary>
        /// <value><c>true</c> if this instance can call Open new window command; otherwise, <c>false</c>.</value>
        bool? CanOpenNewWindow { get; }
    }
}
