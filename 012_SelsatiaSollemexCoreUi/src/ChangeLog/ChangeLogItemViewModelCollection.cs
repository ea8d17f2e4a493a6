/*
 * Wraps change-log item models as view models. The base ViewModelCollection takes the initial
 * models and a creator that turns each IChangeLogItemModel into an IChangeLogItemViewModel. This
 * class fixes those type arguments and exposes the result as the change-log collection interface.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System.Collections.Generic;
    using Contracts;
    using ChangeLogViewModels = Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Universal.Interfaces;
    using Universal.Interfaces.Helper;

    /// <summary>
    /// Hosting the <see cref="ChangeLogViewModels.IChangeLogItemViewModel"/> objects
    /// </summary>
    public class ChangeLogItemViewModelCollection :
        ViewModelCollection<IChangeLogItemModel, ChangeLogViewModels.IChangeLogItemViewModel>,
        ChangeLogViewModels.IChangeLogItemViewModelCollection
    {
        /// <summary>
        /// Takes both arguments by type, so the change-log factory supplies the models as a typed
        /// IEnumerable parameter and the container supplies the creator.
        /// </summary>
        public ChangeLogItemViewModelCollection(
            IEnumerable<IChangeLogItemModel> models, 
            IViewModelCreator<IChangeLogItemModel, ChangeLogViewModels.IChangeLogItemViewModel> viewModelCreator) : base(models, viewModelCreator)
        {
        }
    }
}
