/*
 * Turns a change-log model into the matching view model. Keyed models get a generic view model
 * whose message comes from the first localizer that accepts the model and whose visibility depends
 * on a key prefix. Every other model is matched against a fixed sequence of model interfaces, and
 * the first match chooses the view model class. Undo/redo entries receive this creator itself
 * alongside the group-header creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.ChangeLog
{
    public class ChangeLogItemViewModelCreator : IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>
    {
        private readonly IChangeLogItemsGroupHeaderCreator groupHeaderCreator;
        private readonly IEnumerable<IChangeLogItemLocalizer> localizers;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChangeLogItemViewModelCreator));

        public ChangeLogItemViewModelCreator(IChangeLogItemsGroupHeaderCreator groupHeaderCreator, IEnumerable<IChangeLogItemLocalizer> localizers)
        {
            if (groupHeaderCreator == null)
            {
                throw new ArgumentNullException(nameof(groupHeaderCreator));
            }
            this.groupHeaderCreator = groupHeaderCreator;
            this.localizers = localizers;
        }

        public IChangeLogItemViewModel Create(IChangeLogItemModel model)
        {
            IChangeLogItemViewModel viewModel = null;

            // Keyed models take precedence: a keyed model that also implements, say,
            // IAssociationChangeLogItemModel still becomes a GenericChangeLogItemViewModel.
            if (model is IKeyedChangeLogItemModel keyedModel)
            {
                viewModel = CreateViewModelByKeyedModel(keyedModel);
            }
            else
            {
                // Each following line assigns only while viewModel is still null, so order decides
                // for a model implementing several interfaces: one that is both
                // IMoveChangeLogItemModel and IEntityChangeLogItemModel becomes a
                // MoveChangeLogItemViewModel. If nothing matches, null is returned.
                viewModel = (model is IUndoRedoChangeLogItemModel) ? new UndoRedoChangeLogItemViewModel((IUndoRedoChangeLogItemModel)model, this, groupHeaderCreator) : viewModel;
                viewModel = (viewModel == null && model is IImportKnxGroupAddressesChangeLogItemModel) ? new ImportKnxGroupAddressesChangeLogItemViewModel((IImportKnxGroupAddressesChangeLogItemModel)model, groupHeaderCreator) : viewModel;
                viewModel = (viewModel == null && model is IEntityCopyChangeLogItemModel) ? new EntityCopyChangeLogItemViewModel((IEntityCopyChangeLogItemModel)model, groupHeaderCreator) : viewModel;
                viewModel = (viewModel == null && model is IAssociationChangeLogItemModel) ? new AssociationChangeLogItemViewModel((IAssociationChangeLogItemModel)model, groupHeaderCreator) : viewModel;
                viewModel = (viewModel == null && model is IMoveChangeLogItemModel) ? new MoveChangeLogItemViewModel((IMoveChangeLogItemModel)model, groupHeaderCreator) : viewModel;
                viewModel = (viewModel == null && model is IEntityChangeLogItemModel) ? new EntityChangeLogItemViewModel((IEntityChangeLogItemModel)model, groupHeaderCreator) : viewModel;
            }

            return viewModel;
        }

        private IChangeLogItemViewModel CreateViewModelByKeyedModel(IKeyedChangeLogItemModel model)
        {
            string localizedMessage = GetLocalizedMessage(model);
            // Any key beginning with this prefix marks the entry invisible, and
            // ChangeLogViewModel's filter then hides it from the list.
            bool invisible = model.Key.StartsWith("ChangeLogInvisibleCommissioning");

            return new GenericChangeLogItemViewModel(model, groupHeaderCreator ,localizedMessage, invisible);
        }

        private string GetLocalizedMessage(IKeyedChangeLogItemModel model)
        {
            var localizedMessage = string.Empty;
            // Localizers are asked in enumeration order and the first whose CanLocalize returns
            // true wins, even if its Localize then returns an empty string.
            var localizer = localizers.FirstOrDefault(l => l.CanLocalize(model));
            if (localizer != null)
            {
                localizedMessage = localizer.Localize(model);
            }

            // An empty or null message is logged together with the key but still returned, so the
            // view model is created with that text rather than being dropped.
            if (string.IsNullOrEmpty(localizedMessage))
            {
                Log.Warn("Could not find localized history entry for key: " + model.Key);
            }

            return localizedMessage;
        }
    }
}
