namespace Selsatia.Sollemex.Universal.Interfaces {
    /// <summary>
    /// Represents the smallest unit of a change log.
    /// </summary>
    public interface IChangeLogItem {

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; }

        /// <summary>
        /// Gets the author.
        /// </summary>
        /// <value>The author.</value>
        string Author { get; }
 
        /// <summary>
        /// Gets the ChangeLog order.
        /// </summary>
        /// <value>The ChangeLog order.</value>
        long ChangeLogOrder { get; }

        /// <summary>
        /// Gets the ChangeLog timestamp.
        /// </summary>
        /// <value>The ChangeLog timestamp.</value>
        string ChangeLogTimestamp { get; }
    }
}
