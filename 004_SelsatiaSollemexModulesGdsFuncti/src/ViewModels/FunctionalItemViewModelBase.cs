/*
 * Provides the shared base for rows in the functional-channels tree. It holds the tree state
 * (expanded, selected, expander visibility), the add, delete and rename commands, the child
 * collection and an automation id. The name is stored and validated on each assignment, and change
 * notification is raised for it. Derived rows supply UpdateDetailView and set their own commands
 * and children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public abstract class FunctionalItemViewModelBase : ValidatableBindableBase, ITreeViewItem, IFunctionalItemViewModel
    {
        public IFocusSelectionBuffer FocusAndSelectionTrigger { get; }

        public ICommandMessageDecorator AddCommand { get; protected set; }

        public ICommand DeleteCommand { get; protected set; }

        public ICommand RenameCommand { get; protected set; }

        public virtual IObservableCollection<IFunctionalItemViewModel> Children { get; protected set; }
        
        /// <summary>
        /// The setter validates before raising the change, so bound views see the error state
        /// together with the new value.
        /// </summary>
        public string Name
        {
            get
            {
                return InternalName;
            }

            set
            {
                InternalName = value;
                ValidateName(value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        protected string InternalName { get; set; }

        public string DisplayName { get => Get<string>(); set => Set(value); }

        public bool IsTreeItemExpanderExpanded { get => Get<bool>(); set => Set(value); }

        public bool IsTreeItemSelected { get => Get<bool>(); set => Set(value); }

        public Visibility TreeItemExpanderVisibility { get => Get<Visibility>(); set => Set(value); }

        public string AddCommandString { get => Get<string>(); set => Set(value); }

        public string AutomationId
        {
            get => Get<string>();
            private set => Set(value);
        }

        public virtual bool CanAdd => true;

        public virtual bool IsSelectable => true;

        /// <summary>
        /// Formats the channel index with the invariant culture, so an index of 12 always gives
        /// "12" regardless of the UI culture.
        /// </summary>
        protected static string CalculateUiSortIndex(IChannelModel model)
        {
            return model.Index.ToString(CultureInfo.InvariantCulture);
        }

        protected void SetAutomationId(string automationId)
        {
            AutomationId = automationId;
        }

        protected FunctionalItemViewModelBase(IFocusSelectionBuffer focusSelectionBuffer)
        {
            FocusAndSelectionTrigger = focusSelectionBuffer;
            IsTreeItemExpanderExpanded = false;
            IsTreeItemSelected = false;
            TreeItemExpanderVisibility = Visibility.Visible;
            // The default rename command has an empty action, and derived classes may replace it
            // through the protected setter.
            RenameCommand = new RelayCommand(_ => { }, false);
        }

        public abstract void UpdateDetailView();

        /// <summary>
        /// Existing errors are cleared first, so a valid name removes an earlier error. Null, empty
        /// or whitespace-only names get the localized "name is empty" message.
        /// </summary>
        private void ValidateName(string value)
        {
            ErrorsContainer.ClearErrors(() => Name);
            if (string.IsNullOrWhiteSpace(value))
            {
                ErrorsContainer.SetErrors(() => Name, new List<string> { Resources.Resources.ValidationNameIsEmpty });
            }
        }
    }
}
