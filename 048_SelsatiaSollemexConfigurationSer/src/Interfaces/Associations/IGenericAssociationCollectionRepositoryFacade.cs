namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using Contracts;
    using Universal.Collections;

    /// <summary>
    /// Facade for the AssociationCollectionRepository.
    /// </summary>
    public interface IGenericAssociationCollectionRepositoryFacade : IAssociationCollectionRepositoryFacade
    {
        /// <summary>
        /// Filtern von AssociationLinks aus den Cache.
        /// </summary>
        /// <typeparam name="T">Zieltyp.</typeparam>
        /// <param name="associationLink">Kante.</param>
        /// <param name="sourceId">Quelle.</param>
        /// <returns>Die übereinstimmende Menge an AssociationLinks.</returns>
        IObservableCollection<T> GetOrAddAssociationCollectionSubSet<T>(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
            where T : class, IServiceObject;
    }
}
