namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Contracts;
    using DynamicModel;

    /// <summary>
    /// The objects associated with one source, as a collection that creates and deletes the
    /// associations themselves.
    /// </summary>
    public interface IAssociationModelCollectionSubSet : IList<IServiceObject>, INotifyCollectionChanged
    {
        void Create(IDynamicModel target);

        void Delete(IServiceObject association);
    }
}
