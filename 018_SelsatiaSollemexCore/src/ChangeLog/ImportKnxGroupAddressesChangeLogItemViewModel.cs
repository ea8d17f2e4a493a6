namespace Selsatia.Sollemex.Core.ChangeLog
{
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

    /// <summary>
    /// A view model for an knx group address import change log item.
    /// </summary>
    public class ImportKnxGroupAddressesChangeLogItemViewModel : ChangeLogItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportKnxGroupAddressesChangeLogItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The knx group address import change log item's model.</param>
        /// <param name="groupHeaderCreator">The creator to create the change log item's group header.</param>
        public ImportKnxGroupAddressesChangeLogItemViewModel(IImportKnxGroupAddressesChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            // The cast matches the constructor's parameter type, so the model always has a file
            // name property.
            var model = this.Model as IImportKnxGroupAddressesChangeLogItemModel;

            // The file name is inserted unchanged into the localized import message.
            Message = string.Format(Resources.Resources.ChangeLogKnxGroupAddressImportMessage, model.FileName);
        }
    }
}
