namespace Selsatia.Sollemex.Core.ChangeLog
{
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

    /// <summary>
    /// A view model for a generic change.
    /// </summary>
    public class GenericChangeLogItemViewModel : ChangeLogItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericChangeLogItemViewModel"/> class.
        /// </summary>
        /// <param name="model">The model of the change log item.</param>
        /// <param name="groupHeaderCreator">The creator of the change log items group header.</param>
        public GenericChangeLogItemViewModel(IChangeLogItemModel model, IChangeLogItemsGroupHeaderCreator groupHeaderCreator, string message, bool invisible)
            : base(model, groupHeaderCreator)
        {
            // The message is taken as given, unlike the other item view models, which build theirs
            // from the model.
            Message = message;
            // The flag is passed through so the item can be hidden from the list.
            Invisible = invisible;
        }
    }
}
