/*
 * Resolves component groups: all members of a member's group, a member's parent component, and
 * typed entities by id. The repository arguments are optional and default to null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces
{
    internal interface IComponentGroupingService
    {
        IEnumerable<IEntityModel> GetAllGroupMembers(IIdObject groupMember);

        IComponentModelBase GetParentComponent(IComponentModelBase groupMember, IRepository repo = null);
        TResult GetEntity<TResult>(IIdObject id, IRepository repository = null) where TResult : class;
    }
}
