/*
 * Builds the import message by inserting the imported file name into the import resource template.
 * The message is set once in the constructor and is not recomputed.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class ImportKnxGroupAddressesChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public ImportKnxGroupAddressesChangeLogItemViewModel(IImportKnxGroupAddressesChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            Message = string.Format(Resources.ChangeLogKnxGroupAddressImportMessage, ((IImportKnxGroupAddressesChangeLogItemModel)Model).FileName);
        }
    }
}
