namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// A repository that writes every id it hands to the decorated repository into the given project.
    /// </summary>
    public interface IRepositoryWithInstantProjectIdPatching : IRepository
    {
    }
}
