namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Marks a model that tracks its own property changes, so an update without changes is not sent.
    /// </summary>
    public interface ISupportSpecificEventing
    {
    }
}
