/*
 * Wraps a single undo/redo entry for display, exposing its author, sequence number, undoable state
 * and a change log view model. It observes the model's SequenceNumber and Undoable properties and
 * re-raises their changes as its own notifications. The command runs the undo/redo operation on
 * the model only when the shell allows undo/redo. MouseOverFlag is set after an operation runs and
 * cleared whenever Undoable changes.
 */
namespace Selsatia.Sollemex.Core.Ui.UndoRedo
{
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.ChangeLog;
	using Selsatia.Sollemex.Core.Contracts.UndoRedo;
	using Selsatia.Sollemex.Universal;
	using Selsatia.Sollemex.Universal.Helper;
	using Selsatia.Sollemex.Universal.Interfaces;
	using Selsatia.Sollemex.Universal.Mvvm;

	public class UndoRedoViewModel : NotifyBindableBase, IUndoRedoViewModel
	{
		private readonly IShellService shellService;

		private readonly IViewModelCreator<IUndoRedoModel, IChangeLogItemViewModel> changeLogViewModelCreator;

		private readonly IUndoRedoOperation undoRedoOperation;

		private IChangeLogItemViewModel information;

		public UndoRedoViewModel(
			IUndoRedoModel model, 
			IUndoRedoOperation undoRedoOperation, 
			IViewModelCreator<IUndoRedoModel, IChangeLogItemViewModel> changeLogViewModelCreator, 
			IShellService shellService)
		{
			this.undoRedoOperation = undoRedoOperation;
			this.changeLogViewModelCreator = changeLogViewModelCreator;
			this.shellService = shellService;

			this.MouseOverFlag = false;

			this.Model = model;
			
			// Both observers are registered with this object as host. They keep bound views in
			// step when the model changes elsewhere.
			PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SequenceNumber, this.RaiseSequenceNumberChanged)
				.Register(this);
			PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.Undoable, this.HandleUndoableChanged)
				.Register(this);
		}

		public IUndoRedoModel Model { get; private set; }

		public string Author
		{
			get { return this.Model.Author; }
		}

		public bool MouseOverFlag
		{
			get { return this.Get<bool>("MouseOverFlag"); }
			set { this.Set(value, "MouseOverFlag"); }
		}

		/// <summary>
		/// The change log item view model is created on the first read and reused afterwards. It
		/// stays tied to the Model assigned in the constructor.
		/// </summary>
		public IChangeLogItemViewModel Information
		{
			get
			{
				if (this.information == null)
				{
					this.information = this.changeLogViewModelCreator.Create(this.Model);
				}

				return this.information;
			}
		}

		public System.Windows.Input.ICommand UndoRedoCommand
		{
			// Each read of this getter builds a new RelayCommand instance.
			get { return new RelayCommand(param => this.ExecuteOperation(), false); }
		}

		public decimal SequenceNumber
		{
			get { return this.Model.SequenceNumber; }
		}

		public bool Undoable
		{
			get { return this.Model.Undoable; }
		}

		private void ExecuteOperation()
		{
			// When the shell has undo/redo disabled, the command returns silently and
			// MouseOverFlag keeps its value.
			if (!this.shellService.IsUndoRedoEnabled)
			{
				return;
			}

			this.undoRedoOperation.Execute(this.Model);
			this.MouseOverFlag = true;
		}

		private void HandleUndoableChanged(IUndoRedoModel model)
		{
			this.RaisePropertyChanged(() => this.Undoable);
			// The flag is cleared after Undoable flips, which resets the state set by
			// ExecuteOperation.
			this.MouseOverFlag = false;
		}

		private void RaiseSequenceNumberChanged(IUndoRedoModel model)
		{
			this.RaisePropertyChanged(() => this.SequenceNumber);
		}
	}
}
