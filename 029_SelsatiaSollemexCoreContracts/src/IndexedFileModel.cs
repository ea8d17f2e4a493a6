/*
 * File model that meets the indexed contract through a plain auto-property holding the index.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class IndexedFileModel : FileModel, IIndexedFileModel
    {
        public IndexedFileModel(IIdObject idObject, string index)
            : this(idObject)
        {
            Index = index;
        }

        /// <summary>
        /// Leaves Index null, and only code in this assembly can call it.
        /// </summary>
        internal IndexedFileModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public string Index { get; set; }
    }
}
