/*
 * Extends the change-log item model with service-object and entity contracts and adds a settable
 * Key and Parameter string.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.Contracts.ChangeLog
{
    public interface IKeyedChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        string Key { get; set; }

        string Parameter { get; set; }
    }
}
