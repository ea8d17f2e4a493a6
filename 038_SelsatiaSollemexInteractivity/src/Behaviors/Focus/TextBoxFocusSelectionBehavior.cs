/*
 * Focuses a TextBox and selects all its text when a shared focus request is addressed to it. The
 * request is held in an IFocusSelectionBuffer from the service locator and is matched by Id, and
 * optionally by ElementName. The check runs after any change to the buffer's Id or ElementName,
 * after a DataContext change, and at Loaded. Observers are disposed at Unloaded and rebuilt at
 * Loaded. After focusing, the behavior clears the buffer's element name; at Loaded it also clears
 * the Id when no name was given.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Microsoft.Practices.ServiceLocation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class TextBoxFocusSelectionBehavior : Behavior<TextBox>, IWeakEventListenerHost
    {
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(object), typeof(TextBoxFocusSelectionBehavior));

        public static readonly DependencyProperty ElementNameProperty =
            DependencyProperty.Register("ElementName", typeof(string), typeof(TextBoxFocusSelectionBehavior));

        /// <summary>
        /// When true, a disabled box still takes a matching request and is enabled before focusing.
        /// </summary>
        public static readonly DependencyProperty EnableControlProperty =
            DependencyProperty.Register("EnableControl", typeof(bool), typeof(TextBoxFocusSelectionBehavior));

        private IFocusSelectionBuffer focusSelectionBuffer;

        public WeakEventListenerCollection WeakEventListenerCollection { get; private set; }

        public object Id
        {
            get
            {
                return (IIdObject)GetValue(IdProperty);
            }
            set
            {
                // The setter stores only IIdObject values and throws for any other type.
                if (value is IIdObject)
                {
                    SetValue(IdProperty, value as IIdObject);
                }
                else
                {
                    throw new NotImplementedException("Type '" + value.GetType().Name + "' is not recognized.");
                }
            }
        }

        public string ElementName
        {
            get { return (string)GetValue(ElementNameProperty); }
            set { SetValue(ElementNameProperty, value); }
        }

        public bool EnableControl
        {
            get { return (bool)GetValue(EnableControlProperty); }
            set { SetValue(EnableControlProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            focusSelectionBuffer = ServiceLocator.Current.GetInstance<IFocusSelectionBuffer>();

            WeakEventListenerCollection = new WeakEventListenerCollection();

            AssociatedObject.Loaded += UserControlLoaded;
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
            ObserveFocusSelectionBuffer();

            AssociatedObject.Unloaded += UserControlUnloaded;
        }

        private void ObserveFocusSelectionBuffer()
        {
            // Two observers, one for each buffer property, share a handler, so a change to either
            // queues a new check.
            PropertyObserverFactory
                .CreateStatic(focusSelectionBuffer, () => focusSelectionBuffer.Id, FocusSelectionBufferChangedEventHandler)
                .Register(this);
            PropertyObserverFactory
                .CreateStatic(focusSelectionBuffer, () => focusSelectionBuffer.ElementName, FocusSelectionBufferChangedEventHandler)
                .Register(this);
        }

        private void FocusSelectionBufferChangedEventHandler(IFocusSelectionBuffer obj)
        {
            Dispatch.Action(SelectTextBox);
        }

        private void UserControlUnloaded(object sender, RoutedEventArgs e)
        {
            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Dispatch.Action(SelectTextBox);
        }

        private void DispatchSelectTextBox()
        {
            Dispatch.Action(SelectTextBox);
        }

        private void SelectTextBox()
        {
            // The checks run in order: both Ids are present, the request's Id equals this Id, the
            // box is enabled or EnableControl is set, then the name is compared. With ElementName
            // unset on the behavior, any name in the request matches.
            if (Id == null || focusSelectionBuffer.Id == null)
            {
                return;
            }
            if (!IsSenderMe())
            {
                return;
            }
            if (!AssociatedObject.IsEnabled && !EnableControl)
            {
                return;
            }
            if (IsSenderChildOfMe())
            {
                return;
            }
            if (ElementName == null || focusSelectionBuffer.ElementName == ElementName)
            {
                SelectName();
            }
        }

        private void SelectName()
        {
            if (EnableControl)
            {
                // Enabling comes first because a disabled TextBox does not take focus.
                AssociatedObject.IsEnabled = true;
            }
            AssociatedObject.Focus();
            AssociatedObject.SelectAll();
            // Resetting the name fires the ElementName observer again. Boxes with a name set then
            // no longer match, while one with no name may focus again.
            if (focusSelectionBuffer.ElementName != null)
            {
                focusSelectionBuffer.ResetElementName();
            }
        }

        private bool IsSenderChildOfMe()
        {
            try
            {
                if (focusSelectionBuffer.Id == null || Id == null)
                {
                    return false;
                }
                // The request counts as a child when its UriString contains this behavior's
                // UriString, for example a request "a/b/c" against this Id "a/b"; equal Ids are
                // excluded first.
                if (focusSelectionBuffer.Id.Equals(Id))
                {
                    return false;
                }
                var idObject = Id as IIdObject;
                return idObject != null && focusSelectionBuffer.Id.UriString.Contains(idObject.UriString);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Observing again on load puts the Id and ElementName subscriptions back after an
            // unload has disposed the listeners.
            WeakEventListenerCollection.DisposeItemsAndClear();
            ObserveFocusSelectionBuffer();
            // Runs the check at once rather than queued, because the box has just loaded.
            SelectTextBox();
            // A request without an element name is consumed by the first loaded box it is meant
            // for, so the Id is reset here.
            if (focusSelectionBuffer.ElementName == null && IsSenderMe())
            {
                focusSelectionBuffer.ResetId();
            }
        }

        private bool IsSenderMe()
        {
            // Matching relies on the Id type's Equals, so it depends on how IIdObject
            // implementations define equality.
            return (Id != null) && Id.Equals(focusSelectionBuffer.Id);
        }
    }
}
