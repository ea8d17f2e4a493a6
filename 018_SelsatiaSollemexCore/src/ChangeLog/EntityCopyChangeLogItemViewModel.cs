namespace Selsatia.Sollemex.Core.ChangeLog
{
    using System;
    using System.Text;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

    /// <summary>
    /// A view model for a model entity change.
    /// </summary>
    public class EntityCopyChangeLogItemViewModel : ChangeLogItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityCopyChangeLogItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The entity copy change log item's model.</param>
        /// <param name="groupHeaderCreator">The creator to create the change log item's group header.</param>
        public EntityCopyChangeLogItemViewModel(IEntityCopyChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            // The constructor parameter type guarantees this cast matches the model passed in.
            var model = this.Model as IEntityCopyChangeLogItemModel;

            // The entity type is looked up as a resource key; unlike the entity messages, this
            // format uses the current culture rather than the UI culture.
            Message = string.Format(
                Resources.Resources.ChangeLogEntityCopyMessage,
                    Resources.Resources.ResourceManager.GetString(model.Type),
                    model.CopyFromName,
                    model.CopyToName);
        }
    }
}
