namespace Selsatia.Sollemex.Core.ChangeLog
{
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

    /// <summary>
    /// A view model for a model entity move.
    /// </summary>
    public class MoveChangeLogItemViewModel: ChangeLogItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveChangeLogItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model move change log item's model.</param>
        /// <param name="groupHeaderCreator">The creator to create the change log item's group header.</param>
        public MoveChangeLogItemViewModel(IMoveChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
            : base(model, groupHeaderCreator)
        {
            SetMessageString();
        }

        private void SetMessageString()
        {
            // The cast matches the model type required by the constructor.
            var model = this.Model as IMoveChangeLogItemModel;

            // Names and parents are inserted as given, without localization.
            Message = string.Format(
                Resources.Resources.ChangeLogEntityMoveMessage,
                    model.MovedEntityName,
                    model.OldParent,
                    model.NewParent);
        }
    }
}
