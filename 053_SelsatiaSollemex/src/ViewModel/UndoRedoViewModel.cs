/*
 * Represents one undo/redo entry backed by a dynamic model. The model's SequenceNumber and
 * Undoable members are converted to text, parsed on first read and cached. Model property changes
 * arrive through ReceiveWeakEvent, re-parse these values and raise PropertyChanged. Running the
 * entry's command hands the model to the undo/redo operation and sets the hover flag. A later
 * change of Undoable clears that flag again.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Sollemex.LegacyModule;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoViewModel : DynamicViewModelBase, IUndoRedoViewModel
    {
        private readonly IShellService shellService;
        private readonly IViewModelCreator<IDynamicModel, IChangeLogItemViewModel> viewModelCreator;
        private readonly IUndoRedoOperation undoRedoOperation;

        private IChangeLogItemViewModel information;
        /// <summary>
        /// Null until first read or a model change. The cache avoids re-parsing every time bindings
        /// or sorting read the value.
        /// </summary>
        private decimal? sequenceNumber;
        private bool? undoable;
        private bool mouseOverFlag;

        public UndoRedoViewModel(IDynamicModel model, IUndoRedoOperation undoRedoOperation,
            IViewModelCreator<IDynamicModel, IChangeLogItemViewModel> viewModelCreator,
            IShellService shellService)
            : base(model)
        {
            this.undoRedoOperation = undoRedoOperation;
            this.viewModelCreator = viewModelCreator;
            this.shellService = shellService;

            MouseOverFlag = false;

            // The entry listens to its own notifications so that an Undoable change can reset the
            // hover flag.
            PropertyChanged += ViewModelPropertyChanged;

            RegisterPropertyChangeEvent(() => SequenceNumber);
            RegisterPropertyChangeEvent(() => Undoable);
        }

        public bool MouseOverFlag
        {
            get { return mouseOverFlag; }
            set 
            {
                mouseOverFlag = value;
                // Notifies on every set, so the list view model's bulk flag updates always refresh
                // the UI.
                OnPropertyChanged("MouseOverFlag");
            }
        }

        public IChangeLogItemViewModel Information
        {
            get
            {
                if (information == null)
                {
                    // Created once from the model and then reused; the list's grouping path reads
                    // the timestamp through it.
                    information = viewModelCreator.Create(Model);
                }

                return information;
            }
        }

        public System.Windows.Input.ICommand UndoRedoCommand
        {
            get
            {
                return new RelayCommand(param => ExecuteOperation());
            }
        }

        public decimal SequenceNumber
        {
            get
            {
                if (sequenceNumber == null)
                {
                    // decimal.Parse uses the current culture, and text that is not a number throws
                    // FormatException.
                    sequenceNumber = decimal.Parse((string)Model.GetMember("SequenceNumber").ToString());
                }
                return sequenceNumber.Value;
            }

            private set
            {
                sequenceNumber = value;
                OnPropertyChanged("SequenceNumber");
            }
        }

        public bool Undoable
        {
            get
            {
                if (undoable == null)
                {
                    // bool.Parse accepts "True" or "False" in any letter case, with surrounding
                    // whitespace. Any other text throws FormatException.
                    undoable = bool.Parse((string)Model.GetMember("Undoable").ToString());
                }

                return undoable.Value;
            }

            private set
            {
                undoable = value;
                OnPropertyChanged("Undoable");
            }
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Every weak event is treated as a model property change, and the cached values are
            // refreshed before the base class handles it.
            OnModelPropertyChanged(sender, e as PropertyChangedEventArgs);
            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        /// <summary>
        /// Left empty, so an entry makes no event-aggregator subscription.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
            /* do nothing */
        }

        /// <summary>
        /// Left empty, so this class performs no check on a new model.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            /* do nothing */
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == GetPropertyName(() => Undoable))
            {
                /* disable visualization of "Undoable" in UI */
                MouseOverFlag = false;
            }
        }

        private void ExecuteOperation()
        {
            // Does nothing, and sets no flag, while the shell disables undo/redo.
            if (!shellService.IsUndoRedoEnabled)
            {
                return;
            }

            undoRedoOperation.Execute(Model);
            // The flag stays set until Undoable changes or the list clears all flags.
            MouseOverFlag = true;
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only these two member names are handled, and other model changes are ignored.
            // Assigning through the private setters updates the cache and raises PropertyChanged.
            // An Undoable change then clears MouseOverFlag through ViewModelPropertyChanged.
            switch (propertyChangedEventArgs.PropertyName)
            {
                case "Undoable":
                    Undoable = bool.Parse((string)Model.GetMember("Undoable").ToString());
                    break;
                case "SequenceNumber":
                    SequenceNumber = decimal.Parse((string)Model.GetMember("SequenceNumber").ToString());
                    break;
            }
        }
    }
}
