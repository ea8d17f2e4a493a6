/*
 * Wraps a keyed change log model with a message already produced by a localizer in
 * ChangeLogItemViewModelCreator; the message is empty when no localizer accepted the model.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class GenericChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public GenericChangeLogItemViewModel(IChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator, string message)
            : base(model, groupHeaderCreator)
        {
            this.Message = message;
        }
    }
}
