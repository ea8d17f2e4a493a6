namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// The service connector that talks to the service currently selected in the settings.
    /// </summary>
    public interface ICurrentSelectedServiceProvider : IServiceConnector
    {
    }
}
