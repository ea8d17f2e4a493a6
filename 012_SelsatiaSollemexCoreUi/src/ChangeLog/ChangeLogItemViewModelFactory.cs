/*
 * Turns an undo/redo entry into a change log item view model. It builds the change log id from the
 * id of the currently opened project and the entry's change id. It then loads the matching change
 * log model from a repository created for this one call and hands it to the injected change log
 * view model creator.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Contracts.UndoRedo;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <inheritdoc />
    public class ChangeLogItemViewModelFactory : IViewModelCreator<IUndoRedoModel, IChangeLogItemViewModel>
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> viewModelCreator;
        private readonly IRepositoryFactory repositoryFactory;

        /// <inheritdoc />
        public ChangeLogItemViewModelFactory(
            ICurrentProjectProvider currentProjectProvider,
            IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> viewModelCreator,
            IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.viewModelCreator = viewModelCreator;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <inheritdoc />
        public IChangeLogItemViewModel Create(IUndoRedoModel model)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // The id combines the opened project's URI string, the change log qualified name
                // and the entry's change id, so the lookup is scoped to the project that is open
                // when Create runs.
                var changelogId = IdObject.CreateNewIdWithGuid(this.currentProjectProvider.GetCurrentOpenedProject().Id.UriString, QualifiedName.ChangeLogs, model.ChangeId);
                var changelogModel = repository.GetById<IChangeLogItemModel>(changelogId);
                // The view model is built while the repository is still open, because the using
                // block disposes it as soon as this return completes.
                return this.viewModelCreator.Create(changelogModel);
            }
        }
    }
}
