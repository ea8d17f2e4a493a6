using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog.Model
{
    /// <summary>
    /// One entry of a project's change log; its time is the entity's Created.
    /// </summary>
    public interface IChangeLogItemModel : IEntityModel
    {
    }
}
