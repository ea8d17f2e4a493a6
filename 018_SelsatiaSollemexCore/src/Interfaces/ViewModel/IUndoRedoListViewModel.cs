using System.Windows.Data;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a UndoRedoListViewModel instance
    /// </summary>
    public interface IUndoRedoListViewModel
    {
        #region Public Properties

        /// <summary>
        ///     Gets the ICollectionView Model from CollectionView of type ListCollectionView.
        /// </summary>
        ListCollectionView UndoRedoItemListCollectionView { get; }

        #endregion
    }
}
