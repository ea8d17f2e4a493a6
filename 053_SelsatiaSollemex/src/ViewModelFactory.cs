/*
 * Builds undo/redo view models for a project by resolving them through the injected generic
 * factory. Each public creator wraps the project's child collection under
 * ModelName.Ebus47VsNamespace in a dynamic view-model collection and passes it as a typed
 * constructor argument to the resolved view model. The collection turns each model element into a
 * view model through CreateUndoRedoViewModel.
 */
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule;

namespace Selsatia.Sollemex
{
    public class ViewModelFactory : IViewModelFactory
    {
        private readonly IGenericFactory context;

        public ViewModelFactory(IGenericFactory context)
        {
            this.context = context;
        }

        public IUndoRedoListViewModel CreateUndoListViewModel()
        {
            var currentProjectProvider = context.Create<ICurrentProjectProvider>();
            // The `as` cast yields null when the opened project is not an IDynamicModel, and that
            // null reaches the collection builder.
            var undoRedoViewModels = CreateUndoRedoViewModelCollection(currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel);
            // The TypedParameter fills any constructor parameter of exactly this collection type,
            // so the list view model receives this instance.
            var parameters = new Parameter[] { new TypedParameter(typeof(IDynamicViewModelCollection<IUndoRedoViewModel>), undoRedoViewModels) };
            return context.Create<IUndoRedoListViewModel>(parameters);
        }

        public IUndoRedoButtonViewModel CreateUndoRedoButtonViewModel(IDynamicModel projectModel)
        {
            IDynamicViewModelCollection<IUndoRedoViewModel> undoRedoViewModels = CreateUndoRedoViewModelCollection(projectModel);
            var parameters = new Parameter[] { new TypedParameter(typeof(IDynamicViewModelCollection<IUndoRedoViewModel>), undoRedoViewModels) };
            return context.Create<IUndoRedoButtonViewModel>(parameters);
        }

        public IDynamicViewModelCollection<IUndoRedoViewModel> CreateUndoRedoViewModelCollection(IDynamicModel projectModel)
        {
            // The project must implement IParent or the cast throws; a child collection of another
            // type becomes null.
            var projectLogicElements = ((IParent)projectModel).GetChildCollection(ModelName.Ebus47VsNamespace) as IDynamicModelCollection;
            // The two empty lambdas and the null are fixed arguments here; only the per-element
            // factory varies.
            DynamicViewModelCollection<IUndoRedoViewModel> viewModelCollection = new DynamicViewModelCollection<IUndoRedoViewModel>(
                projectLogicElements,
                CreateUndoRedoViewModel,
                ignored => { },
                ignore => { },
                null
                );
            return viewModelCollection;
        }
        private IUndoRedoViewModel CreateUndoRedoViewModel(IDynamicModel model)
        {
            // Supplies the element as the IDynamicModel constructor argument, so each view model
            // is bound to its own element.
            return context.Create<IUndoRedoViewModel>(new TypedParameter(typeof(IDynamicModel), model));
        }
    }
}
