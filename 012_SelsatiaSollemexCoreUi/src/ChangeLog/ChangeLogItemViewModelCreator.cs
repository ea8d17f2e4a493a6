/*
 * Maps each change log model to a view model by testing its runtime type. Keyed models take a
 * separate path: the first localizer that accepts the model builds the message, which is then
 * wrapped in a generic view model. All other models go through a fixed chain of interface checks,
 * and the header creator is passed to every view model built here.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Core.Ui.UndoRedo;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Core.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// This simple factory creates the view models for a given model.
    /// </summary>
    public class ChangeLogItemViewModelCreator : IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>
    {
        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;

        /// <summary>
        /// Searched in sequence order for every keyed model, so the order in which the localizers
        /// are supplied decides which one wins when several accept the same model.
        /// </summary>
        private readonly IEnumerable<IChangeLogItemLocalizer> localizers;

        /// <summary>
        /// Intantiate via DI-Container with a constructor dependency
        /// </summary>
        /// <param name="groupHeaderCreator"> The group header creator </param>
        /// <param name="localizers"> the localizers, used to localize i.e. entity names according to xaml </param>
        public ChangeLogItemViewModelCreator(IChangeLogItemsGroupHeaderCreator groupHeaderCreator, IEnumerable<IChangeLogItemLocalizer> localizers)
        {
            if (groupHeaderCreator == null)
            {
                throw new ArgumentNullException("groupHeaderCreator");
            }

            this.groupHeaderCreator = groupHeaderCreator;
            this.localizers = localizers;
        }

        /// <summary>
        /// create an change log item view model implementing IChangeLogItemViewModel based on a model the implements IChangeLogItemModel
        /// </summary>
        /// <param name="model"> the change log model </param>
        /// <returns> the view model </returns>
        public IChangeLogItemViewModel Create(IChangeLogItemModel model)
        {
            IChangeLogItemViewModel result = null;

            // Keyed models are tested before any other kind, so a model that is keyed and also
            // implements one of the interfaces below still gets the generic view model.
            var keyedModel = model as IKeyedChangeLogItemModel;
            if (keyedModel != null)
            {
                result = CreateViewModelByKeyedModel(keyedModel);
            }
            else
            {
                // Each later line acts only while result is still null, so the first matching
                // interface wins, in this order, with the entity check last. The undo/redo view
                // model also receives this creator. If no interface matches, or model is null,
                // Create returns null.
                result = model is IUndoRedoChangeLogItemModel ? new UndoRedoChangeLogItemViewModel((IUndoRedoChangeLogItemModel)model, this, groupHeaderCreator) : result;
                result = result == null && model is IImportKnxGroupAddressesChangeLogItemModel ? new ImportKnxGroupAddressesChangeLogItemViewModel((IImportKnxGroupAddressesChangeLogItemModel)model, groupHeaderCreator) : result;
                result = result == null && model is IEntityCopyChangeLogItemModel ? new EntityCopyChangeLogItemViewModel((IEntityCopyChangeLogItemModel)model, groupHeaderCreator) : result;
                result = result == null && model is IAssociationChangeLogItemModel ? new AssociationChangeLogItemViewModel((IAssociationChangeLogItemModel)model, groupHeaderCreator) : result;
                result = result == null && model is IMoveChangeLogItemModel ? new MoveChangeLogItemViewModel((IMoveChangeLogItemModel)model, groupHeaderCreator) : result;
                result = result == null && model is IEntityChangeLogItemModel ? new EntityChangeLogItemViewModel((IEntityChangeLogItemModel)model, groupHeaderCreator) : result;
            }

            return result;
        }

        private IChangeLogItemViewModel CreateViewModelByKeyedModel(IKeyedChangeLogItemModel model)
        {
            string localizedMessage = GetLocalizedMessage(model);
            return new GenericChangeLogItemViewModel(model, this.groupHeaderCreator, localizedMessage);
        }

        private string GetLocalizedMessage(IKeyedChangeLogItemModel model)
        {
            string result = string.Empty;

            // FirstOrDefault stops at the first localizer whose CanLocalize returns true; if none
            // does, the message stays the empty string.
            var selectedLocalizer =
                this.localizers.FirstOrDefault(l => l.CanLocalize(model));

            if (selectedLocalizer != null)
            {
                result = selectedLocalizer.Localize(model);
            }

            return result;
        }
    }
}
