namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System.Collections.Generic;

    using Sollemex.LegacyModule.Contracts.ChangeLog;

    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// Represents a <see cref="IChangeLogItemViewModelCollection"/> implementation for <see cref="IChangeLogItemModel"/>s.
    /// </summary>
    public class ChangeLogItemViewModelCollection : ViewModelCollection<IChangeLogItemModel, IChangeLogItemViewModel>,
                                                    IChangeLogItemViewModelCollection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ChangeLogItemViewModelCollection" /> class.
        /// </summary>
        /// <param name="models">The changeLog item models.</param>
        /// <param name="viewModelCreator">The changeLog item view model creator.</param>
        public ChangeLogItemViewModelCollection(
            IEnumerable<IChangeLogItemModel> models,
            IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> viewModelCreator)
            : base(models, viewModelCreator)
        {
        }
    }
}
