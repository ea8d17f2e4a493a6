namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// implemented from all configuration objects
    /// </summary>
    public interface IServiceObject
    {
        /// <summary>
        /// Settable. AssociationModelBase writes through to it.
        /// </summary>
        IIdObject Id { get; set; }
    }
}
