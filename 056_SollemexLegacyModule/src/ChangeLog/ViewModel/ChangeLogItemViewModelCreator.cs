/*
 * Builds one change-log item view model per model, choosing the view model class from the
 * interfaces the model implements. Keyed models become a generic view model carrying a message
 * from the first localizer that accepts them; any other model goes through a fixed chain of
 * interface checks in which the first match wins. Every view model gets the shared group header
 * creator, and the undo/redo one also gets this creator. The class implements the creator
 * interface that ChangeLogItemViewModelCollection and ChangeLogItemViewModelFactory take.
 */
namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Sollemex.LegacyModule.Contracts.ChangeLog;

    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Models.Interfaces.ChangeLog;

    /// <summary>
    ///     Represents a <see cref="IViewModelCreator{TModel,TViewModel}" /> implementation that creates views models for
    ///     <see
    ///         cref="IChangeLogItemModel" />
    ///     .
    /// </summary>
    public class ChangeLogItemViewModelCreator : IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>
    {
        /// <summary>
        /// The group header creator
        /// </summary>
        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;

        /// <summary>
        /// The localizers
        /// </summary>
        private readonly IEnumerable<IChangeLogItemLocalizer> localizers;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ChangeLogItemViewModelCreator" /> class.
        /// </summary>
        /// <param name="groupHeaderCreator">The ChangeLog group header creator.</param>
        /// <param name="localizers">The localizers.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     ChangeLogGroupHeaderCreator
        /// </exception>
        public ChangeLogItemViewModelCreator(IChangeLogItemsGroupHeaderCreator groupHeaderCreator, IEnumerable<IChangeLogItemLocalizer> localizers)
        {
            // Only the group header creator is checked. A null localizers sequence shows up only
            // later, when a keyed model reaches FirstOrDefault and that call throws.
            if (groupHeaderCreator == null)
            {
                throw new ArgumentNullException("groupHeaderCreator");
            }

            this.groupHeaderCreator = groupHeaderCreator;
            this.localizers = localizers;
        }

        /// <summary>
        ///     Creates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The ViewModel.</returns>
        public IChangeLogItemViewModel Create(IChangeLogItemModel model)
        {
            // Stays null when no branch below matches, so a model of none of the listed interfaces
            // (or a null model) yields null.
            IChangeLogItemViewModel viewModel = null;

            // The keyed check runs before the type chain, so a keyed model that also implements,
            // say, IEntityChangeLogItemModel still gets the generic view model.
            var keyedModel = model as IKeyedChangeLogItemModel;
            if (keyedModel != null)
            {
                viewModel = CreateViewModelByKeyedModel(keyedModel);
            }
            else
            {
                // Each following line assigns only while viewModel is still null, so the first
                // matching interface in this order wins. For example, a model implementing both
                // IMoveChangeLogItemModel and IEntityChangeLogItemModel becomes a
                // MoveChangeLogItemViewModel.
                viewModel = model is IUndoRedoChangeLogItemModel ? new UndoRedoChangeLogItemViewModel((IUndoRedoChangeLogItemModel)model, this, this.groupHeaderCreator) : viewModel;
                viewModel = viewModel == null && model is IImportKnxGroupAddressesChangeLogItemModel ? new ImportKnxGroupAddressesChangeLogItemViewModel((IImportKnxGroupAddressesChangeLogItemModel)model, this.groupHeaderCreator) : viewModel;
                viewModel = viewModel == null && model is IEntityCopyChangeLogItemModel ? new EntityCopyChangeLogItemViewModel((IEntityCopyChangeLogItemModel)model, this.groupHeaderCreator) : viewModel;
                viewModel = viewModel == null && model is IAssociationChangeLogItemModel ? new AssociationChangeLogItemViewModel((IAssociationChangeLogItemModel)model, this.groupHeaderCreator) : viewModel;
                viewModel = viewModel == null && model is IMoveChangeLogItemModel ? new MoveChangeLogItemViewModel((IMoveChangeLogItemModel)model, this.groupHeaderCreator) : viewModel;
                viewModel = viewModel == null && model is IEntityChangeLogItemModel ? new EntityChangeLogItemViewModel((IEntityChangeLogItemModel)model, this.groupHeaderCreator) : viewModel;
            }
            
            // May be null. Callers get no exception for an unsupported model type.
            return viewModel;
        }

        /// <summary>
        ///     Creates the view model by keyed model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>
        ///     The IKeyedChangeLogItemViewModel
        /// </returns>
        private IChangeLogItemViewModel CreateViewModelByKeyedModel(IKeyedChangeLogItemModel model)
        {
            string message = this.GetLocalizedMessage(model);

            // The message may be an empty string when no localizer accepted the model.
            IChangeLogItemViewModel changeLogItemViewModel = new GenericChangeLogItemViewModel(model, this.groupHeaderCreator, message);

            return changeLogItemViewModel;
        }

        /// <summary>
        ///     Gets the localized message.
        /// </summary>
        /// <param name="model">The model.</param>
        private string GetLocalizedMessage(IKeyedChangeLogItemModel model)
        {
            string localizedMessage = string.Empty;

            // Localizers are tried in the order the sequence yields them, and the first whose
            // CanLocalize returns true is used. If two localizers overlap, their order decides
            // which one produces the text.
            var localizer = this.localizers.FirstOrDefault(l => l.CanLocalize(model));

            // With no matching localizer the message stays string.Empty rather than null.
            if (localizer != null)
            {
                localizedMessage = localizer.Localize(model);
            }

            return localizedMessage;
        }
    }
}
