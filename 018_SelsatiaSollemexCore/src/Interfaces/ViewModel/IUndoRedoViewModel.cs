using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// Declares one undo/redo entry, combining dynamic model, validation and drag-source contracts
    /// with a command, a decimal sequence number, an undoable flag and change-log details.
    /// </summary>
    public interface IUndoRedoViewModel : IDynamicViewModel, IViewModel, INotifyPropertyChanged, IDataErrorInfo, IDragSource
    {
        #region Public Properties

        ICommand UndoRedoCommand { get; }

        decimal SequenceNumber { get; }

        bool Undoable { get; }

        IChangeLogItemViewModel Information { get; }

        /// <summary>
        /// The only settable member here, holding the entry's mouse-over state for the view.
        /// </summary>
        bool MouseOverFlag { get; set; }

        #endregion
    }
}
