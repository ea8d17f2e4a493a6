/*
 * Change-log item identified by a settable key and carrying one settable parameter string.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IKeyedChangeLogItemModel : IChangeLogItemModel
    {
        string Key { get; set; }

        string Parameter { get; set; }
    }
}
