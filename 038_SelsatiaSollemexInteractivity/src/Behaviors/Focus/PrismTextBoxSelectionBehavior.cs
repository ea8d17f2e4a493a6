/*
 * Focuses a text box and selects all its text in response to a selection-changed event published
 * through the event aggregator. OnAttached resolves the aggregator from the service locator and
 * subscribes SelectTextbox. Each event records the sender's id. If the box is not yet loaded, the
 * selection waits for its Loaded event, where it runs only when the recorded id equals this
 * behavior's Id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class PrismTextBoxSelectionBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(IIdObject), typeof(PrismTextBoxSelectionBehavior));
        /// <summary>
        /// Set when an event arrives before the box has loaded; only SelectName clears it.
        /// </summary>
        private bool selecteventComesBeforeInitialized;
        /// <summary>
        /// Id from the most recent event, compared against the bound Id.
        /// </summary>
        private IIdObject id;

        public IIdObject Id
        {
            get { return (IIdObject) GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            AssociatedObject.Loaded += UserControlLoaded;

            eventAggregator.GetEvent<Universal.Infrastructure.SelectionChangedEvent>()
            .Subscribe(SelectTextbox);
        }

        private void SelectTextbox(Universal.Infrastructure.SelectionChangedEventArgs eventArgs)
        {
            id = eventArgs.ServiceObjectId;

            if (AssociatedObject.IsLoaded == false)
            {
                selecteventComesBeforeInitialized = true;
                return;
            }

            // While the box is loaded, selection happens when Id is set, the box is enabled and
            // the event's id is not nested under Id.
            if (Id != null && AssociatedObject.IsEnabled && !IsSenderChildOfMe())
            {
                SelectName();
            }
        }

        private void SelectName()
        {
            AssociatedObject.Focus();
            AssociatedObject.SelectAll();
            selecteventComesBeforeInitialized = false;
        }

        private bool IsSenderChildOfMe()
        {
            try
            {
                if (id == null || Id == null) return false;
                if (!id.Equals(Id))
                {
                    // Nesting is judged by text containment of the URIs. For an Id of "/a", an
                    // event id of "/a/b" counts as a child, so no selection happens. Any
                    // exception, such as a null Uri, yields false.
                    return id.Uri.OriginalString.Contains(Id.Uri.OriginalString);
                }
                return false;

            }
            catch (Exception)
            {
                return false;
            }
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (selecteventComesBeforeInitialized && IsSenderMe())
            {
                SelectName();
            }
        }

        private bool IsSenderMe()
        {
            return Id != null && Id.Equals(id);
        }
    }
}
