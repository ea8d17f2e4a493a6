namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using System.Windows.Media;

    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    /// <summary>
    /// Provides attachment of a behavior to the items of an ItemsControl
    /// and its child items - even recursively if its child items are
    /// ItemsControls as well
    /// </summary>
    public class BehaviorToItemAttacher : Behavior<UIElement>
    {
        private readonly TranslateTransform transform = new TranslateTransform();

        /// <summary>
        /// ApplyBehaviorToUiElements captures this value once in OnAttached, so a later change
        /// reaches only the child attachers that AttachRecursive creates afterwards.
        /// </summary>
        public static readonly DependencyProperty BehaviorConstructorProperty =
                    DependencyProperty.Register(
                        "BehaviorConstructor",
                        typeof(Func<IDropTarget, Behavior>),
                        typeof(BehaviorToItemAttacher));

        private ApplyBehaviorToUiElements attacher;

        private ItemsControl associatedItemsControl;

        /// <summary>
        /// Initializes a new instance of the BehaviorToItemAttacher class.
        /// </summary>
        public BehaviorToItemAttacher()
        {
        }

        /// <summary>
        /// Gets or sets whether all child items (if they are ItemsControls as well)
        /// should be attached - if you provide a list of UiElements you might
        /// not want them to be attached the behavior as well
        /// </summary>
        public bool Recursice { get; set; }

        /// <summary>
        /// Gets or sets the function that is used to create the behavior that
        /// will get attached to the parent items control
        /// </summary>
        public Func<object, Behavior> BehaviorConstructor
        {
            get => (Func<object, Behavior>)this.GetValue(BehaviorConstructorProperty);

            set => this.SetValue(BehaviorConstructorProperty, value);
        }

        /// <summary>
        /// Gets the ItemsControl the behavior which attach a behavior
        /// is attached to
        /// </summary>
        private ItemsControl AssociatedItemsControl => this.associatedItemsControl;

        /// <summary>
        /// This method applies a behavior to its associated ItemsControls'
        /// items children - if they are ItemsControl themselves (e.g. a TreeView)
        /// the behavior will be applied to their items as well.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.RenderTransform = this.transform;
            // An ItemsControl must be among the visual ancestors when the behavior is attached. If
            // none is found, associatedItemsControl stays null and RegisterEvents throws.
            this.associatedItemsControl = UiHelper
                .GetVisualParent<ItemsControl>(this.AssociatedObject, null);
            this.attacher = new ApplyBehaviorToUiElements(
                this.BehaviorConstructor,
                this.AssociatedItemsControl);
            this.RegisterEvents();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.UnregisterEvents();
        }

        /// <summary>
        /// Two paths cover the items. StatusChanged handles the containers that exist at first
        /// generation, and CollectionChanged handles items added later.
        /// </summary>
        private void RegisterEvents()
        {
            this.AssociatedItemsControl.ItemContainerGenerator
                .StatusChanged += this.ItemContainerGeneratorStatusChanged;

            var notifyCollectionChanged
               = this.AssociatedItemsControl.Items as INotifyCollectionChanged;

            notifyCollectionChanged.CollectionChanged
                += this.BehaviorToItemAttacherCollectionChanged;
        }

        private void BehaviorToItemAttacherCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled. New items arriving through Replace or Reset get no behavior.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // An added item whose container does not exist yet is skipped here, because
                    // ContainerFromItem returns null and OfType<UIElement> drops it. The generator
                    // handler is subscribed again so it gets the behavior once generated.
                    this.attacher.GetUiElementsAndApplyBehavior(e.NewItems);
                    this.AttachRecursive();
                    this.AssociatedItemsControl.ItemContainerGenerator
                        .StatusChanged -= this.ItemContainerGeneratorStatusChanged;
                    this.AssociatedItemsControl.ItemContainerGenerator
                        .StatusChanged += this.ItemContainerGeneratorStatusChanged;
                    break;
            }
        }

        private void ItemContainerGeneratorStatusChanged(
            object sender,
            EventArgs e)
        {
            // The generator passes through other statuses first. Only at ContainersGenerated can
            // ContainerFromItem return the containers.
            if (this.AssociatedItemsControl.ItemContainerGenerator.Status
                == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                var items = this.AssociatedItemsControl.Items;
                this.attacher.GetUiElementsAndApplyBehavior(items);

                this.AttachRecursive();
                // Each pass unsubscribes. The Add handler subscribes again so that containers
                // generated later are reached by the next pass.
                this.AssociatedItemsControl.ItemContainerGenerator
                    .StatusChanged -= this.ItemContainerGeneratorStatusChanged;
            }
        }

        private void AttachRecursive()
        {
            if (this.Recursice)
            {
                // The loop casts every item to UIElement, so Recursice can only be used when Items
                // holds UIElements. Any other item type throws InvalidCastException.
                foreach (UIElement item in this.AssociatedItemsControl.Items)
                {
                    DependencyObject container = this.AssociatedItemsControl
                                                    .ItemContainerGenerator
                                                    .ContainerFromItem(item);

                    if (container is ItemsControl)
                    {
                        var behaviorCollection = Interaction.GetBehaviors(container);

                        var newBehaviorAttacherInstance = new BehaviorToItemAttacher
                        {
                            BehaviorConstructor = this.BehaviorConstructor,
                        };

                        behaviorCollection.Add(newBehaviorAttacherInstance);
                    }
                }
            }
        }

        private void UnregisterEvents()
        {
            this.AssociatedItemsControl.ItemContainerGenerator
                .StatusChanged -= this.ItemContainerGeneratorStatusChanged;

            var notifyCollectionChanged
               = this.AssociatedItemsControl.Items as INotifyCollectionChanged;

            notifyCollectionChanged.CollectionChanged
                -= this.BehaviorToItemAttacherCollectionChanged;
        }

        /// <summary>
        /// Creates one behavior per item container through the supplied constructor function and
        /// adds it to that container's Interaction behaviors.
        /// </summary>
        private class ApplyBehaviorToUiElements
        {
            private readonly Func<object, Behavior> creator;

            private readonly ItemsControl associatedItemsControl;

            public ApplyBehaviorToUiElements(
                Func<object, Behavior> behaviorConstructor,
                ItemsControl associatedItemsControl)
            {
                this.creator = behaviorConstructor;
                this.associatedItemsControl = associatedItemsControl;
            }

            private ItemsControl AssociatedItemsControl => this.associatedItemsControl;

            /// <summary>
            /// sourceObjects are data items, not containers. Each one is mapped to its container
            /// first.
            /// </summary>
            public void GetUiElementsAndApplyBehavior(IList sourceObjects)
            {
                var container
                    = this.GetContainerCollectionFromItems(sourceObjects);

                this.ApplyBehaviorsToUIElements(
                    container.OfType<UIElement>());
            }

            private void ApplyBehaviorToItem(UIElement element)
            {
                var behaviorCollection = Interaction.GetBehaviors(element);

                var dc = element as FrameworkElement;
                // The creator runs before the duplicate check. Any side effect it has therefore
                // happens for every element, even when the result is dropped.
                Behavior newBehaviorInstance = this.creator(dc.DataContext);

                // Duplicates are matched by exact runtime type. An element keeps at most one
                // behavior of a given type, so repeated passes do not stack behaviors.
                var existingBehavior = behaviorCollection
                    .FirstOrDefault(b => b.GetType()
                    == newBehaviorInstance.GetType());

                if (existingBehavior == null)
                {
                    behaviorCollection.Add(newBehaviorInstance);
                }
            }

            private void ApplyBehaviorsToUIElements(
                IEnumerable<UIElement> uiElements)
            {
                foreach (var element in uiElements)
                {
                    this.ApplyBehaviorToItem(element);
                }
            }

            /// <summary>
            /// This is a lazy iterator, so containers are looked up only when enumerated. It yields
            /// null for items without a generated container.
            /// </summary>
            private IEnumerable<DependencyObject> GetContainerCollectionFromItems(
                IList sourceItems)
            {
                foreach (var sourceObject in sourceItems)
                {
                    yield return this.AssociatedItemsControl
                        .ItemContainerGenerator
                        .ContainerFromItem(sourceObject);
                }
            }
        }
    }
}
