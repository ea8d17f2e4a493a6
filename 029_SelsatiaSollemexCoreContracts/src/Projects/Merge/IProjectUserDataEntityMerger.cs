/*
 * Merges a remote entity into a local one through an update callback and an optional clone, and
 * returns a bool. It applies to entity model classes only.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Projects.Merge
{
    public interface IProjectUserDataEntityMerger
    {
        bool UpdateUserDataModel<TModel>(TModel remoteEntity, TModel localEntity, Action<TModel> updateEntity, TModel clonedEntity = null) where TModel : class, IEntityModel;
    }
}
