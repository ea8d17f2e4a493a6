/*
 * Extends the Telerik autocomplete box with a Ctrl+F shortcut and with optional suppression of
 * automatic suggestion selection. When IsMainSearchBox is true, a KeyBinding that focuses this box
 * is added to each element that GetVisualParents returns. Each one is recorded in searchBindings
 * so RemoveSearchBindings can take it off again, and Loaded, Unloaded and OnApplyTemplate keep
 * that list in step. When IsSelectionActive is false, the suggestion list starts with nothing
 * selected after each population, and Down then selects its first item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaAutoCompleteBox : RadAutoCompleteBox
    {
        /// <summary>
        /// Defaults to true, which makes OnPopulated and OnPreviewKeyDown return without doing
        /// anything.
        /// </summary>
        public static readonly DependencyProperty IsSelectionActiveProperty =
            DependencyProperty.Register("IsSelectionActive", typeof(bool), typeof(SelsatiaAutoCompleteBox),
                new PropertyMetadata(true));
        
        public static readonly DependencyProperty SuggestionListHeaderProperty =
            DependencyProperty.Register("SuggestionListHeader", 
                typeof(string), 
                typeof(SelsatiaAutoCompleteBox), new PropertyMetadata(null));

        private RadListBox listBox;

        /// <summary>
        /// Pairs each element with the exact KeyBinding added to it, so removal takes off only the
        /// bindings this control created.
        /// </summary>
        private readonly List<Tuple<UIElement, KeyBinding>> searchBindings = new List<Tuple<UIElement, KeyBinding>>();
        
        public SelsatiaAutoCompleteBox()
        {
            IsMainSearchBox = true;
            // The count check stops a second set being added when OnApplyTemplate has already
            // added bindings before Loaded fires.
            Loaded += (sender, args) => { if (IsMainSearchBox && searchBindings.Count == 0) AddSearchBindings(); };
            Unloaded += (sender, args) => RemoveSearchBindings();
        }

        private void AddSearchBindings()
        {
            foreach (var uiElement in this.GetVisualParents<UIElement>())
            {
                var keyBinding = new KeyBinding(new RelayCommand(ignored => { DoFocus(); }, false), Key.F,
                    ModifierKeys.Control);
                uiElement.InputBindings.Add(keyBinding);
                searchBindings.Add(Tuple.Create(uiElement, keyBinding));
            }
        }

        private void RemoveSearchBindings()
        {
            foreach (var entry in searchBindings)
                entry.Item1.InputBindings.Remove(entry.Item2);
            searchBindings.Clear();
        }


        public bool IsSelectionActive
        {
            get => (bool)GetValue(IsSelectionActiveProperty);
            set => SetValue(IsSelectionActiveProperty, value);
        }
        
        public string SuggestionListHeader
        {
            get => (string)GetValue(SuggestionListHeaderProperty);
            set => SetValue(SuggestionListHeaderProperty, value);
        }

        public RadListBox SuggestionBox => listBox;

        public bool IsMainSearchBox { get; set; }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Stays null when the template has no RadListBox named PART_ListBox, and both handlers
            // then return early.
            listBox = Template.FindName("PART_ListBox", this) as RadListBox;
            Populated += OnPopulated;
            PreviewKeyDown += OnPreviewKeyDown;

            // Removing first means that re-applying the template replaces the bindings rather than
            // adding a second Ctrl+F binding to each parent.
            RemoveSearchBindings();
            if (IsMainSearchBox)
                AddSearchBindings();
        }

        private void DoFocus()
        {
            // Deferred at Input priority so focus moves after the key event that triggered it has
            // finished.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Focusable)
                    Focus();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }
        
        private void OnPopulated(object sender, System.EventArgs eventArgs)
        {
            if (listBox == null || IsSelectionActive)
            {
                return;
            }
            
            // Deferred through the dispatcher so the clear runs after the Populated handlers have
            // returned.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                listBox.SelectionHelper.ClearSelection();
            }));
        }
        
        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (listBox == null || IsSelectionActive)
            {
                return;
            }
            
            // Only a Down press with nothing selected is taken over; every other press goes to the
            // base handling.
            if (keyEventArgs.Key == Key.Down && listBox.SelectedIndex < 0)
            {
                keyEventArgs.Handled = true;
                listBox.SelectedIndex = 0;
            }
        }
    }
}
