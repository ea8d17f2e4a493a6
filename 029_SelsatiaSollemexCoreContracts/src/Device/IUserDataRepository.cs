/*
 * Asynchronous read access to a stored user-data set: its modification time, data-model and
 * application versions, entities by type, associations, key lookup, and children by URI. The
 * repository is disposable, so callers release it when they are done.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IUserDataRepository : IDisposable
    {
        Task<DateTime> GetLastModified();
        Task<Version> GetDataModelVersion();
        Task<Version> GetApplicationVersion();
        Task<IEnumerable<T>> GetEntities<T>() where T : IServiceObject;
        /// <summary>
        /// The stored associations, each parsed into its link (as IAssociationLinkParser.Parse gives it).
        /// </summary>
        Task<IEnumerable<IAssociationLink>> GetAssociations();
        Task<bool> ContainsKey(IIdObject id);
        Task<IEnumerable<IServiceObject>> GetChildrenEntities(string uri);
        Task<bool> IsModified(DateTime? lastDataSync);
    }
}
