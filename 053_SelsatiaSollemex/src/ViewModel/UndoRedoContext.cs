using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Contracts;
using Sollemex.LegacyModule.Contracts.ViewModel;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// Supplies undo/redo collections bound to the project that is open at the time of the call.
    /// </summary>
    public class UndoRedoContext : IUndoRedoContext
    {
        private readonly Core.Interfaces.IViewModelFactory factory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Create instance of Undo/Redo Context
        /// </summary>
        /// <param name="viewModelFactory">ViewModel Factory</param>
        /// <param name="currentProjectProvider">since undo/redo must be project bound, the view model factory behind gets the currenltOpenedProject through the currentProjectProvider</param>
        public UndoRedoContext(Core.Interfaces.IViewModelFactory viewModelFactory, ICurrentProjectProvider currentProjectProvider)
        {
            this.factory = viewModelFactory;
            this.currentProjectProvider = currentProjectProvider;
        }
        public IDynamicViewModelCollection<IUndoRedoViewModel> CreateUndoRedoViewModelCollection()
        {
            // A collection is built for the project open at call time; a project opened later
            // needs a new collection.
            if (currentProjectProvider.IsProjectOpen())
            {
                // If the open project is not an IDynamicModel, the cast gives null and the factory
                // receives null.
                var modelLoadedProject = this.currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel;

                return this.factory.CreateUndoRedoViewModelCollection(modelLoadedProject);
            }

            //doesent make to return sth when the project is closed, since undo redo metamodel is project bound.
            return null;

        }
    }
}
