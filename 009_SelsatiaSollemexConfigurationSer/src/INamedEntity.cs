namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    ///     The models which needs to be visible for the user must implement this interface
    /// </summary>
    public interface INamedEntity
    {
        /// <summary>
        /// Settable name shown to the user.
        /// </summary>
        string EntityName { get; set; }
    }
}
