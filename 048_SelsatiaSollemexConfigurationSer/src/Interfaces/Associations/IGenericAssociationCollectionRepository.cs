namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    /// <summary>
    /// The association collection repository that also hands out typed association subsets.
    /// </summary>
    public interface IGenericAssociationCollectionRepository : IAssociationCollectionRepository, IGenericAssociationCollectionRepositoryFacade
    {
    }
}
