/*
 * Runs a command when items are added to an observed collection. Setting Collection moves the
 * CollectionChanged subscription from the old collection to the new one. Each Add notification
 * then executes Command with the added items, but only when OnAdd is true and CanExecute(null)
 * passes. Creator returns a factory that builds a new behavior copying the Collection, Command and
 * OnAdd values.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class CollectionChangedBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty CollectionProperty = DependencyProperty.Register(
            "Collection", typeof(INotifyCollectionChanged), typeof(CollectionChangedBehavior),
            new PropertyMetadata(null, CollectionPropertyChanged));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(CollectionChangedBehavior), new PropertyMetadata(null));

        public INotifyCollectionChanged Collection
        {
            get { return (INotifyCollectionChanged)GetValue(CollectionProperty); }
            set { SetValue(CollectionProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Must be true for anything to run; it defaults to false, so a behavior left unset ignores
        /// every change.
        /// </summary>
        public bool OnAdd { get; set; }

        public Func<object, Behavior> Creator
        {
            get
            {
                // The lambda ignores its argument and reads Collection, Command and OnAdd when it
                // is invoked, not when the getter runs.
                return obj => new CollectionChangedBehavior
                {
                    Collection = Collection,
                    Command = Command,
                    OnAdd = OnAdd
                };
            }
        }

        private static void CollectionPropertyChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var behavior = (CollectionChangedBehavior)dependencyObject;
            // Unsubscribing from the old collection stops a replaced collection from still firing
            // this behavior.
            if (dependencyPropertyChangedEventArgs.OldValue != null)
            {
                ((INotifyCollectionChanged)dependencyPropertyChangedEventArgs.OldValue).CollectionChanged -=
                    behavior.CollectionOnCollectionChanged;
            }

            if (dependencyPropertyChangedEventArgs.NewValue != null)
            {
                ((INotifyCollectionChanged)dependencyPropertyChangedEventArgs.NewValue).CollectionChanged +=
                    behavior.CollectionOnCollectionChanged;
            }
        }

        private void CollectionOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Remove, Replace, Move and Reset notifications are ignored; CanExecute is checked
            // with null even though Execute receives the NewItems list.
            if (Command != null && Command.CanExecute(null) && OnAdd &&
                notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                Command.Execute(notifyCollectionChangedEventArgs.NewItems);
            }
        }
    }
}
