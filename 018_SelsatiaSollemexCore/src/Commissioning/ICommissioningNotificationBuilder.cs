namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Contract for building notifications regarding the preparation of one <see cref="ICommissioningItemViewModel"/>.
    /// </summary>
    public interface ICommissioningNotificationBuilder
    {
        /// <summary>
        /// Builds the notification.
        /// </summary>
        /// <returns>string</returns>
        string Build();
    }
}
