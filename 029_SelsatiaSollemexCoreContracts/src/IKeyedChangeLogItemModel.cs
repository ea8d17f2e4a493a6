/*
 * Change log item extended with a settable key and a parameter string.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IKeyedChangeLogItemModel : IChangeLogItemModel
    {
        string Key { get; set; }
        string Parameter { get; set; }
    }
}
