/*
 * Extends the WPF popup with optional auto-close, focus handling, repositioning, zoom compensation
 * and a shared counter of open popups. OnOpened and OnClosed are the paired points: what OnOpened
 * subscribes or counts for a flag, OnClosed undoes under the same flag, so each flag should keep
 * its value while the popup is open. Auto-close uses weak handlers on the application's main
 * window. These close the popup when that window is deactivated, or turn StaysOpen off on the
 * first mouse press there. Repositioning follows the placement target's LayoutUpdated event and
 * compares its size and screen position with a baseline taken after opening.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaPopup : Popup
    {
        /// <summary>
        /// True from OnOpened until the first LayoutUpdated after it, which records size and pos as
        /// the baseline for later comparisons.
        /// </summary>
        private bool first;
        private Size size;
        private Point pos;
        /// <summary>
        /// Shared by every instance and used only to vary PlacementRectangle by a tiny amount.
        /// </summary>
        private static readonly Random Random = new Random();

        public static readonly DependencyProperty FocusedElementProperty =
            DependencyProperty.Register("FocusedElement", typeof(FrameworkElement), typeof(SelsatiaPopup),
                new PropertyMetadata(null));

        public static readonly DependencyProperty IsAutoCloseProperty =
            DependencyProperty.Register("IsAutoClose", typeof(bool), typeof(SelsatiaPopup), new PropertyMetadata(false));

        public static readonly DependencyProperty IsAutoRepositionEnabledProperty =
            DependencyProperty.Register("IsAutoRepositionEnabled", typeof(bool), typeof(SelsatiaPopup),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsEventBubblingBlockedProperty =
            DependencyProperty.Register("IsEventBubblingBlocked", typeof(bool), typeof(SelsatiaPopup),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsRefCountEnabledProperty =
            DependencyProperty.Register("IsRefCountEnabled", typeof(bool), typeof(SelsatiaPopup),
                new PropertyMetadata(false));

        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register(
            "MessageText", typeof(string), typeof(SelsatiaPopup), new FrameworkPropertyMetadata(string.Empty)
        );


        public static readonly DependencyProperty ZoomCompensationProperty =
            DependencyProperty.Register("ZoomCompensation", typeof(double), typeof(SelsatiaPopup), new PropertyMetadata(1.0, OnZoomChanged));

        public static readonly DependencyProperty OnClosePopupCommandProperty =
            DependencyProperty.Register("OnClosePopupCommand", typeof(ICommand), typeof(SelsatiaPopup),
                new PropertyMetadata(null));

        public static readonly DependencyProperty IsClosingOnRepositionEnabledProperty =
            DependencyProperty.Register("IsClosingOnRepositionEnabled", typeof(bool), typeof(SelsatiaPopup),
                new PropertyMetadata(false));

        public static readonly DependencyProperty CloseOnLostFocusProperty =
            DependencyProperty.Register("CloseOnLostFocus", typeof(bool), typeof(SelsatiaPopup),
                new PropertyMetadata(false));

        /// <summary>
        /// Static, so RefCount counts open popups across all instances that have IsRefCountEnabled
        /// set, and the event is raised after every increment and decrement.
        /// </summary>
        public static event EventHandler RefCountChanged;
        public static int RefCount { get; set; }

        /// <summary>
        /// Command
        /// </summary>
        public ICommand OnClosePopupCommand
        {
            get => (ICommand)GetValue(OnClosePopupCommandProperty);
            set => SetValue(OnClosePopupCommandProperty, value);
        }

        /// <summary>
        /// Focused element
        /// </summary>
        public FrameworkElement FocusedElement
        {
            get => (FrameworkElement)GetValue(FocusedElementProperty);
            set => SetValue(FocusedElementProperty, value);
        }

        /// <summary>
        /// If TRUE clicking anywhere outside the popup will close the popup
        /// default: FALSE
        /// </summary>
        public bool IsAutoClose
        {
            get => (bool)GetValue(IsAutoCloseProperty);
            set => SetValue(IsAutoCloseProperty, value);
        }

        /// <summary>
        /// If TRUE popup will reposition itself when the placement target is resized
        /// default: FALSE
        /// </summary>
        public bool IsAutoRepositionEnabled
        {
            get => (bool)GetValue(IsAutoRepositionEnabledProperty);
            set => SetValue(IsAutoRepositionEnabledProperty, value);
        }

        /// <summary>
        /// If TRUE popup will be closed when the placement target is resized
        /// default: FALSE
        /// </summary>
        public bool IsClosingOnRepositionEnabled
        {
            get => (bool)GetValue(IsClosingOnRepositionEnabledProperty);
            set => SetValue(IsClosingOnRepositionEnabledProperty, value);
        }

        /// <summary>
        /// If TRUE popup could be closed with lost focus
        /// default: FALSE
        /// </summary>
        public bool CloseOnLostFocus
        {
            get => (bool)GetValue(CloseOnLostFocusProperty);
            set => SetValue(CloseOnLostFocusProperty, value);
        }

        /// <summary>
        /// If TRUE avoid event bubbling
        /// </summary>
        public bool IsEventBubblingBlocked
        {
            get => (bool)GetValue(IsEventBubblingBlockedProperty);
            set => SetValue(IsEventBubblingBlockedProperty, value);
        }

        public bool IsRefCountEnabled
        {
            get => (bool)GetValue(IsRefCountEnabledProperty);
            set => SetValue(IsRefCountEnabledProperty, value);
        }

        /// <summary>
        /// If set, popup will size itself to its content when opened
        /// </summary>
        public string MessageText
        {
            get => (string)GetValue(MessageTextProperty);
            set => SetValue(MessageTextProperty, value);
        }

        /// <summary>
        /// Content shown in the popup (the popup's child).
        /// </summary>
        public UIElement PopupContent
        {
            get => Child;
            set
            {
                Child = value;
                // The margin is stored on the child, so a new child needs it applied again.
                ApplyPopupMargin();
            }
        }

        public static readonly DependencyProperty PopupMarginProperty =
            DependencyProperty.Register("PopupMargin", typeof(Thickness), typeof(SelsatiaPopup),
                new PropertyMetadata(new Thickness(), (d, e) => ((SelsatiaPopup)d).ApplyPopupMargin()));

        /// <summary>
        /// Margin around the popup's content.
        /// </summary>
        public Thickness PopupMargin
        {
            get => (Thickness)GetValue(PopupMarginProperty);
            set => SetValue(PopupMarginProperty, value);
        }

        private void ApplyPopupMargin()
        {
            // A child that is not a FrameworkElement has no Margin, so in that case the value is
            // ignored.
            if (Child is FrameworkElement content) content.Margin = PopupMargin;
        }

        public double ZoomCompensation
        {
            get => (double)GetValue(ZoomCompensationProperty);
            set => SetValue(ZoomCompensationProperty, value);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (IsAutoClose)
            {
                // Undoes the subscriptions made in OnOpened. Setting StaysOpen back to true means
                // the next opening again stays open until the first press on the main window.
                WeakEventManager<Window, EventArgs>.RemoveHandler(Application.Current.MainWindow, "Deactivated",
                    ApplicationDeactivated);
                WeakEventManager<Window, MouseButtonEventArgs>.RemoveHandler(Application.Current.MainWindow,
                    "PreviewMouseDown", MainWindowOnPreviewMouseDown);
                StaysOpen = true;
            }

            // Pairs with the subscription made in OnOpened.
            if (IsAutoRepositionEnabled) PlacementTarget.LayoutUpdated -= PlacementTargetOnLayoutUpdated;

            if (IsRefCountEnabled)
            {
                // Handlers of RefCountChanged read the new total from the static RefCount.
                RefCount--;
                RefCountChanged?.Invoke(this, EventArgs.Empty);
            }

            // Runs on every close whatever the flags are, with a null parameter, before the base
            // class raises Closed.
            OnClosePopupCommand?.Execute(null);

            base.OnClosed(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            if (CloseOnLostFocus)
                IsOpen = false;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Closes the popup unless FocusedElement is set and under the mouse, so a click that
            // moves focus into that element keeps the popup open. The base handler is skipped in
            // the closing case.
            if (CloseOnLostFocus && FocusedElement?.IsMouseOver != true)
            {
                IsOpen = false;
                return;
            }

            base.OnLostKeyboardFocus(e);

            // While focus stays inside the popup nothing is pulled back; otherwise an open popup
            // returns keyboard focus to FocusedElement.
            if (FocusedElement != null && IsKeyboardFocusWithin)
                return;

            if (IsOpen) FocusElement();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (IsEventBubblingBlocked)
            {
                // Marking the press handled stops it from bubbling past the popup.
                e.Handled = true;
                return;
            }

            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only the four arrow keys are marked handled, and the base handler still runs for
            // every key.
            if (IsEventBubblingBlocked)
                if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
                    e.Handled = true;
            base.OnKeyDown(e);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            if (IsRefCountEnabled)
            {
                RefCount++;
                RefCountChanged?.Invoke(this, EventArgs.Empty);
            }

            if (IsAutoClose)
            {
                WeakEventManager<Window, EventArgs>.AddHandler(Application.Current.MainWindow, "Deactivated",
                    ApplicationDeactivated);
                WeakEventManager<Window, MouseButtonEventArgs>.AddHandler(Application.Current.MainWindow,
                    "PreviewMouseDown", MainWindowOnPreviewMouseDown);
            }

            // Moves keyboard focus to the first focusable element in the content before
            // FocusedElement, if one is set, takes over.
            Child.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // With CloseOnLostFocus set, focus is left where MoveFocus put it.
            if (FocusedElement != null && !CloseOnLostFocus) FocusElement();

            if (IsAutoRepositionEnabled)
            {
                // Makes the next LayoutUpdated record a fresh baseline rather than compare against
                // one taken during an earlier opening.
                first = true;
                PlacementTarget.LayoutUpdated += PlacementTargetOnLayoutUpdated;
            }

            if (string.IsNullOrEmpty(MessageText)) return;

            // NaN means automatic size, so a popup with a message sizes to its content again each
            // time it opens.
            Width = double.NaN;
            Height = double.NaN;

        }

        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is SelsatiaPopup popup)) return;

            // Scales the popup by the inverse of the value: 1.25 gives 0.8 and 2.0 gives 0.5. A
            // value of 0 is treated as 1 so there is no division by zero.
            double scaling = popup.ZoomCompensation.Equals(0.0) ? 1.0 : 1.0 / popup.ZoomCompensation;
            popup.LayoutTransform = new ScaleTransform(scaling, scaling);
            // A closed popup picks up the new transform on its next layout pass.
            if(popup.IsOpen)
                popup.UpdateLayout();
        }

        private void ApplicationDeactivated(object sender, EventArgs args)
        {
            // On deactivation of the main window this removes both auto-close handlers and the
            // reposition handler, then closes the popup, which also runs OnClosed.
            WeakEventManager<Window, EventArgs>.RemoveHandler(Application.Current.MainWindow, "Deactivated",
                ApplicationDeactivated);
            WeakEventManager<Window, MouseButtonEventArgs>.RemoveHandler(Application.Current.MainWindow,
                "PreviewMouseDown", MainWindowOnPreviewMouseDown);
            if (PlacementTarget != null) PlacementTarget.LayoutUpdated -= PlacementTargetOnLayoutUpdated;
            IsOpen = false;
        }

        private void FocusElement()
        {
            // Returns early when no element is set or when that element already has focus.
            if (FocusedElement == null || FocusedElement.IsFocused) return;

            FocusedElement.Focus();
            // Keyboard.Focus is called as well, so keyboard focus and not only logical focus lands
            // on the element.
            Keyboard.Focus(FocusedElement);

            // For a list box, focus then moves on to the container of the selected item.
            if (FocusedElement is System.Windows.Controls.ListBox lb)
            {
                var lbi = lb.ItemContainerGenerator.ContainerFromItem(lb.SelectedItem) as System.Windows.Controls.ListBoxItem;

                // if ListBoxItem not found, respectively not realized (exists only in the ItemContrainerGenerator): 
                // invoke UI update (ScrollIntoView method) and search again (this time, the ListBoxItem has been realized and continued focusing will work then)
                if (lbi == null)
                {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        lb.ScrollIntoView(lb.SelectedItem);
                        lbi = lb.ItemContainerGenerator.ContainerFromItem(lb.SelectedItem) as System.Windows.Controls.ListBoxItem;
                        if (lbi == null) return;

                        lbi.Focus();
                        Keyboard.Focus(lbi);
                    }));
                }

                // When the container is already realized, it is focused now and the deferred retry
                // is not queued.
                if (lbi != null)
                {
                    lbi.Focus();
                    Keyboard.Focus(lbi);
                }
            }
        }

        private void MainWindowOnPreviewMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (IsAutoClose)
            {
                WeakEventManager<Window, MouseButtonEventArgs>.RemoveHandler(Application.Current.MainWindow,
                    "PreviewMouseDown", MainWindowOnPreviewMouseDown);
                // With StaysOpen false, the base Popup closes on a mouse press outside it. The
                // handler removes itself, so this happens only on the first press on the main
                // window in each opening.
                StaysOpen = false;
            }
        }

        private void PlacementTargetOnLayoutUpdated(object sender, EventArgs eventArgs)
        {
            // The first update after opening only records the target's size and screen position.
            if (first)
            {
                size = PlacementTarget.RenderSize;
                pos = PlacementTarget.PointToScreen(new Point(0, 0));
                first = false;
            }
            else
            {
                if (IsOpen)
                {
                    if (IsClosingOnRepositionEnabled)
                    {
                        var size1 = PlacementTarget.RenderSize;
                        var pos1 = PlacementTarget.PointToScreen(new Point(0, 0));

                        // When IsClosingOnRepositionEnabled is set, any change in size or screen
                        // position closes the popup instead of moving it.
                        if (size1.Equals(size) == false || pos1.Equals(pos) == false)
                        {
                            IsOpen = false;
                            return;
                        }
                    }

                    // Assigning a new rectangle makes the popup work out its placement again. The
                    // X offset is a random value below 0.001, so the rectangle almost always
                    // differs from the last one; an equal value would not count as a change.
                    PlacementRectangle = new Rect(new Point(Random.NextDouble()/1000, 0), new Size(75, 25));
                }
            }
        }
    }
}
