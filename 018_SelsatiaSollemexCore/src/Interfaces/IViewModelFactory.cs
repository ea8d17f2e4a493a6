namespace Selsatia.Sollemex.Core.Interfaces
{
    using ConfigurationServiceClient.Interfaces.DynamicModel;
    using ViewModel;

    /// <summary>
    /// Builds the undo and redo view models; the button view model and the item collection are both
    /// bound to one project model, so they track the same history.
    /// </summary>
    public interface IViewModelFactory
    {
        #region Public Methods and Operators

        /// <summary>
        /// Create undo list view model.
        /// </summary>
        /// <returns>Returns IUndoRedoListViewModel</returns>
        IUndoRedoListViewModel CreateUndoListViewModel();

        /// <summary>
        /// Create undo redo button view model.
        /// </summary>
        /// <param name="projectModel">Manager between old and new model data</param>
        /// <returns>Returns IUndoRedoButtonViewModel</returns>
        IUndoRedoButtonViewModel CreateUndoRedoButtonViewModel(IDynamicModel projectModel);

        /// <summary>
        /// Creates the undo redo view model collection.
        /// </summary>
        /// <param name="projectModel">Manager between old and new model data</param>
        /// <returns>Returns IDynamicViewModelCollection</returns>
        IDynamicViewModelCollection<IUndoRedoViewModel> CreateUndoRedoViewModelCollection(IDynamicModel projectModel);

        #endregion
    }
}
