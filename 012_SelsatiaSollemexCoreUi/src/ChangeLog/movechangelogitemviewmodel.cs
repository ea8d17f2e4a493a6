/*
 * Fills the move message template with the moved entity's name, its old parent and its new parent,
 * in that order, once at construction time; the template decides where each value appears.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class MoveChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public MoveChangeLogItemViewModel(IMoveChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            this.Message = string.Format(Resources.ChangeLogEntityMoveMessage, ((IMoveChangeLogItemModel)Model).MovedEntityName, ((IMoveChangeLogItemModel)Model).OldParent, ((IMoveChangeLogItemModel)Model).NewParent);
        }
    }
}
