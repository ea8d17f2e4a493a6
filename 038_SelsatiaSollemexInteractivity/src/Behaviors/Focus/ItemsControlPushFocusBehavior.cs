/*
 * Runs a focus command whenever items are added to an ItemsControl's bound collection, as long as
 * FocusOnAdd is set. Attaching hooks a change notification on the ItemsSource property and
 * subscribes to CollectionChanged on the current source. Each reassignment of ItemsSource moves
 * that subscription to the new source, and detaching removes both hooks. The command defaults to
 * the shared PullFocusBehavior.FocusCommand, so an add pulls focus to whichever element that
 * behavior registered last.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class ItemsControlPushFocusBehavior : Behavior<ItemsControl>
    {
        /// <summary>
        /// Defaults to false, so the behavior does nothing on adds until this is set.
        /// </summary>
        public static readonly DependencyProperty FocusOnAddProperty = DependencyProperty.Register(
            "FocusOnAdd", typeof (bool), typeof (ItemsControlPushFocusBehavior), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Fixed at construction and executed with a null parameter on each qualifying add.
        /// </summary>
        private readonly ICommand command;
        /// <summary>
        /// Makes registering and unregistering idempotent, so repeated attach or detach calls add
        /// or remove the ItemsSource hook only once.
        /// </summary>
        private bool registered;
        /// <summary>
        /// The collection that currently holds the CollectionChanged handler, kept so it can be
        /// unsubscribed after ItemsSource has moved on.
        /// </summary>
        private INotifyCollectionChanged subscribedCollection;

        public ItemsControlPushFocusBehavior()
        {
            command = PullFocusBehavior.FocusCommand;
        }

        public ItemsControlPushFocusBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            this.command = command;
        }

        public Func<object, System.Windows.Interactivity.Behavior> Creator
        {
            // Builds a fresh behavior that shares this command and copies the current FocusOnAdd
            // value; the lambda's argument is ignored.
            get { return o => new ItemsControlPushFocusBehavior(command) { FocusOnAdd = FocusOnAdd }; }
        }

        public bool FocusOnAdd
        {
            get { return (bool)GetValue(FocusOnAddProperty); }
            set { SetValue(FocusOnAddProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            if (!registered)
            {
                registered = true;
                RegisterCollectionChangedEvent();

                // The descriptor hook fires when ItemsSource is reassigned, so the collection
                // subscription follows the new source.
                TypeDescriptor
                    .GetProperties(AssociatedObject)["ItemsSource"]
                    .AddValueChanged(AssociatedObject, ItemsSourceValueChanged);
            }
        }

        private void ItemsSourceValueChanged(object sender, EventArgs e)
        {
            RegisterCollectionChangedEvent();
        }

        private void RegisterCollectionChangedEvent()
        {
            // The old subscription is dropped first, so at most one collection is ever subscribed.
            // A source that does not implement INotifyCollectionChanged, such as a plain array,
            // leaves none.
            UnsubscribeCollection();

            if (AssociatedObject.ItemsSource != null)
            {
                var collection = AssociatedObject.ItemsSource as INotifyCollectionChanged;
                if (collection != null)
                {
                    collection.CollectionChanged += OnCollectionChanged;
                    subscribedCollection = collection;
                }
            }
        }

        private void UnregisterEvents()
        {
            if (registered)
            {
                registered = false;

                TypeDescriptor
                    .GetProperties(AssociatedObject)["ItemsSource"]
                    .RemoveValueChanged(AssociatedObject, ItemsSourceValueChanged);

                // The ItemsSource hook keeps the subscribed collection equal to the current
                // ItemsSource, so only that collection is unsubscribed.
                UnsubscribeCollection();
            }
        }

        private void UnsubscribeCollection()
        {
            if (subscribedCollection != null)
            {
                subscribedCollection.CollectionChanged -= OnCollectionChanged;
                subscribedCollection = null;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only Add actions count, while Remove, Replace, Move and Reset are ignored.
            // CanExecute is checked so a command that refuses focus is not run.
            if (FocusOnAdd && notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }
    }
}
