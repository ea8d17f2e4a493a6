/*
 * Data holder for a change-log entry about importing KNX group addresses, keeping the imported
 * file name and its path, captioned "File name" and "Path".
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class ImportKnxGroupAddressesChangeLogItemModel : EntityModelBase, IImportKnxGroupAddressesChangeLogItemModel
    {
        public ImportKnxGroupAddressesChangeLogItemModel(IIdObject idObject)
            : base(idObject)
        {
        }

        [DisplayName("File name")]
        public string FileName { get; set; }

        [DisplayName("Path")]
        public string ImportUrl { get; set; }
    }
}
