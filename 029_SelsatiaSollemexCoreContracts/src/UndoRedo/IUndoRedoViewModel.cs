/*
 * Wraps one undo-redo entry for display: its command, sequence number, undoable flag, change log
 * information, author, model and a mouse-over flag.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.UndoRedo
{
	public interface IUndoRedoViewModel : INotifyPropertyChanged
	{
		ICommand UndoRedoCommand { get; }
		decimal SequenceNumber { get; }
		bool Undoable { get; }
		IChangeLogItemViewModel Information { get; }
		bool MouseOverFlag { get; set; }
		IUndoRedoModel Model { get; }
		string Author { get; }
	}
}
