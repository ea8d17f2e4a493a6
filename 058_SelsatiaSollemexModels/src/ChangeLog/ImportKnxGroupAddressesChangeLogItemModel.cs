/*
 * Change log entry for an import of KNX group addresses, recording the file name and the import
 * URL as strings next to the common fields in the base class.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
    public class ImportKnxGroupAddressesChangeLogItemModel : ChangeLogItemModel, IImportKnxGroupAddressesChangeLogItemModel
    {
        /// <summary>
        /// Leaves FileName and ImportUrl null; they are public so a parser can fill them
        /// afterwards.
        /// </summary>
        public ImportKnxGroupAddressesChangeLogItemModel(IdObject idObject) : base(idObject)
        {
        }

        public ImportKnxGroupAddressesChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, string fileName, string importUrl) : base(id, uri, author, created, lastModified)
        {
            FileName = fileName;
            ImportUrl = importUrl;
        }

        public string FileName { get; set; }
        public string ImportUrl { get; set; }
    }
}
