/*
 * Change-log item for a KNX group address import, carrying the source file name and the import
 * URL.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IImportKnxGroupAddressesChangeLogItemModel : IChangeLogItemModel
    {
        string FileName { get; }

        string ImportUrl { get; }
    }
}
