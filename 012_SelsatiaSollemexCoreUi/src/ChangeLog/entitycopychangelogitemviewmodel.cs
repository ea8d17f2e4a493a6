/*
 * Formats the copy message from the copied type's resource string and the source and target names.
 * string.Format without a culture argument uses the current culture, and a missing type resource
 * renders as empty.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class EntityCopyChangeLogItemViewModel : ChangeLogItemViewModel
    {
        public EntityCopyChangeLogItemViewModel(IEntityCopyChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            this.Message = string.Format(Resources.ChangeLogEntityCopyMessage, Resources.ResourceManager.GetString(((IEntityCopyChangeLogItemModel)Model).Type), ((IEntityCopyChangeLogItemModel)Model).CopyFromName, ((IEntityCopyChangeLogItemModel)Model).CopyToName);
        }
    }
}
