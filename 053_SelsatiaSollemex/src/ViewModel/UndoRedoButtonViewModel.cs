/*
 * Keeps track of the undo/redo history collection for the open project and exposes the next entry
 * to undo and the next to redo, with tooltips and commands for the toolbar buttons. Update picks
 * both entries from the collection. It moves the weak PropertyChanged listeners for "Undoable"
 * onto those two entries and asks WPF to re-query the command state. ReceiveWeakEvent receives
 * both collection changes and "Undoable" changes, and each one reruns Update. The collection is
 * fetched only once, in the constructor, so it stays tied to whatever project was open at that
 * moment.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.ViewModel;
using Resources = Sollemex.LegacyModule.Contracts.Properties.Resources;

namespace Selsatia.Sollemex.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient;

    public class UndoRedoButtonViewModel : NotificationObject, IUndoRedoButtonViewModel, IWeakEventListener
    {
        /// <summary>
        /// Fetched once from the context; the context's CreateUndoRedoViewModelCollection returns
        /// null when no project is open.
        /// </summary>
        private readonly IDynamicViewModelCollection<IUndoRedoViewModel> viewModelCollection;
        private readonly ICurrentProjectProvider projectProvider;
        private IUndoRedoViewModel viewModelUndo;
        private IUndoRedoViewModel viewModelRedo;
        /// <summary>
        /// Used by Undo and Redo to log the message of each entry they execute.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(UndoRedoButtonViewModel));
        
        public UndoRedoButtonViewModel(IUndoRedoContext undoRedoContext, ICurrentProjectProvider projectProvider)
        {
            this.viewModelCollection = undoRedoContext.CreateUndoRedoViewModelCollection();
            this.projectProvider = projectProvider;
            if (undoRedoContext == null)
            {
                throw new ArgumentNullException(
                    string.Format(CultureInfo.InstalledUICulture, "viewModelCollection"));
            }

            this.Update();
            //Receive notification if the collection changes.
            CollectionChangedEventManager.AddListener(viewModelCollection, this);
        }

        /// <summary>
        /// Gets or sets Undo IUndoRedoViewModel
        /// </summary>
        public IUndoRedoViewModel UndoViewModel
        {
            get { return this.viewModelUndo; }
            set
            {
                // The tooltip is derived from this entry, so both change notifications are raised
                // together to keep the bound tooltip in step.
                this.viewModelUndo = value;
                this.RaisePropertyChanged(() => this.UndoViewModel);
                this.RaisePropertyChanged(() => this.TooltipUndo);
            }
        }

        /// <summary>
        /// Gets or sets Redo IUndoRedoViewModel
        /// </summary>
        public IUndoRedoViewModel RedoViewModel
        {
            get { return this.viewModelRedo; }
            set
            {
                // TooltipRedo is derived from this entry, so it is notified along with the
                // property itself.
                this.viewModelRedo = value;
                this.RaisePropertyChanged(() => this.RedoViewModel);
                this.RaisePropertyChanged(() => this.TooltipRedo);
            }
        }

        /// <summary>
        /// Gets Tooltip to display for redo button (holding Redo IUndoRedoViewModel.Information.Message).
        /// </summary>
        public string TooltipRedo
        {
            get
            {
                // Returns an empty string when there is no redo entry or it has no Information.
                // Otherwise it formats the message into the resource format; e.g. the message
                // "Delete node" is substituted into TooltipRedoButtonFormat.
                return null != this.viewModelRedo && null != this.viewModelRedo.Information ? string.Format(Resources.TooltipRedoButtonFormat, this.viewModelRedo.Information.Message) : string.Empty;
            }
        }

        /// <summary>
        /// Gets Tooltip to display for undo button (holding Undo IUndoRedoViewModel.Information.Message).
        /// </summary>
        public string TooltipUndo
        {
            get
            {
                return null != this.viewModelUndo ? string.Format(Resources.TooltipUndoButtonFormat, this.viewModelUndo.Information.Message) : string.Empty;
            }
        }

        /// <summary>
        /// Gets the UndoCommand.
        /// </summary>
        public RelayCommand UndoCommand
        {
            get
            {
                // A new RelayCommand is built on every get. Its CanExecute reads the cached
                // UndoViewModel, which Update keeps current.
                return new RelayCommand(
                    delegate
                        {
                            this.Undo();
                        },
                    delegate
                        {
                            return this.CanUndo();
                        });
            }
        }

        /// <summary>
        /// Gets the RedoCommand.
        /// </summary>
        public RelayCommand RedoCommand
        {
            get
            {
                return new RelayCommand(
                    delegate
                    {
                        this.Redo();
                    },
                    delegate
                    {
                        return this.CanRedo();
                    });
            }
        }

        /// <summary>
        /// Receives IUndoRedoViewModel.Undoable change events and updates accordingly Undo and Redo IUndoRedoViewModels.
        /// </summary>
        /// <param name="managerType">Currently not used.</param>
        /// <param name="sender">Currently not used.</param>
        /// <param name="e">Currently not used.</param>
        /// <returns>True if event was successfully received and handled. Otherwise false.</returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The arguments are not inspected. Any collection change or Undoable change leads to a
            // full recomputation of both targets, and the event always counts as handled.
            this.Update();

            return true;
        }

        /// <summary>
        /// Searches undo and redo viewmodels and stores references.
        /// </summary>
        private void Update()
        {
            // Listeners are removed from the previous targets first, so that after retargeting
            // only the two current entries are observed and earlier entries no longer call back.
            PropertyChangedEventManager.RemoveListener(this.UndoViewModel, this, "Undoable");

            PropertyChangedEventManager.RemoveListener(this.RedoViewModel, this, "Undoable");

            // The undo target is the undoable entry with the highest SequenceNumber; e.g. undoable
            // entries numbered 3, 5 and 7 give 7.
            this.UndoViewModel = this.viewModelCollection.
                Where(i => i.Undoable).
                OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            // Ordering descending and then taking the last element yields the lowest
            // SequenceNumber. For example, non-undoable entries 8 and 9 give 8; with none, the
            // result is null.
            this.RedoViewModel = this.viewModelCollection.
                Where(i => !i.Undoable).
                OrderByDescending(i => i.SequenceNumber).LastOrDefault();

            if (null != this.UndoViewModel)
            {
                PropertyChangedEventManager.AddListener(this.UndoViewModel, this, "Undoable");
            }

            if (null != this.RedoViewModel)
            {
                PropertyChangedEventManager.AddListener(this.RedoViewModel, this, "Undoable");
            }

            // Makes WPF re-evaluate CanExecute so the buttons enable or disable once the targets
            // have changed.
            CommandManager.InvalidateRequerySuggested();
        }
        
        #region private methods
        private void Undo()
        {
            // The target is recomputed from the collection with the same rule as Update, rather
            // than read from UndoViewModel.
            var undoViewModel = this.viewModelCollection.
                Where(i => i.Undoable).
                OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            if (undoViewModel != null)
            {
                // If executing changes the entry's Undoable flag, the listener that Update
                // attached runs Update again and retargets both buttons.
                undoViewModel.UndoRedoCommand.Execute(null);

                Log.InfoFormat("Undo executed [info:{0}]", undoViewModel.Information.Message);
            }
        }

        private void Redo()
        {
            // Uses the same lowest-SequenceNumber rule as the redo target in Update.
            var redoViewModel = this.viewModelCollection.
                Where(i => !i.Undoable).
                OrderByDescending(i => i.SequenceNumber).LastOrDefault();
            if (redoViewModel != null)
            {
                redoViewModel.UndoRedoCommand.Execute(null);

                Log.InfoFormat("Redo executed [info:{0}]", redoViewModel.Information.Message);
            }
        }

        private bool CanUndo()
        {
            // Undo is allowed only while a project is open and Update has found an undoable entry.
            if (this.projectProvider.IsProjectOpen() && null != this.UndoViewModel)
            {
                return true;
            }

            return false;
        }

        private bool CanRedo()
        {
            // Mirrors CanUndo, using the cached redo entry.
            if (this.projectProvider.IsProjectOpen() && null != this.RedoViewModel)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
