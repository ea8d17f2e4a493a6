/*
 * Couples a Mindscape DiagramSurface to its logic-diagram view model through bindable commands and
 * weakly subscribed surface events. Keyboard, mouse and drag events from the surface are filtered
 * here. Arrow keys are swallowed, clicks adjust the selection, and Delete, mouse-up and drops are
 * forwarded to the view model once the dispatcher reaches ApplicationIdle. Selection is mirrored
 * both ways between the surface's SelectedItems and the IsSelected flags of node and connection
 * view models, and in this class only OnSelectedItemsChanged writes those flags. Viewport requests
 * go through SetViewport, which waits for the surface's Loaded event when needed, while viewport
 * movements flow out through the ViewportChanged command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interactivity;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.ViewModels;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Prism.Commands;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    class MindscapeDiagramBehavior : Behavior<DiagramSurface>, IWeakEventListener
    {
        /// <summary>
        /// Tolerance used by OnViewportChanged; offset or size changes at or below it are not
        /// reported.
        /// </summary>
        private const double Epsilon = 0.000001;
        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(MindscapeDiagramBehavior), new PropertyMetadata(null));
        public static readonly DependencyProperty MouseUpProperty =
            DependencyProperty.Register("MouseUp", typeof(ICommand), typeof(MindscapeDiagramBehavior), new PropertyMetadata(null));
        public static readonly DependencyProperty ViewportChangedProperty =
            DependencyProperty.Register("ViewportChanged", typeof(ICommand), typeof(MindscapeDiagramBehavior), new PropertyMetadata(null));        
        /// <summary>
        /// Setting this property moves the surface through OnViewPortChanged; a null value is
        /// ignored, so clearing the binding leaves the view where it is.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register("Viewport", typeof(Rect?), typeof(MindscapeDiagramBehavior), new FrameworkPropertyMetadata(null, OnViewPortChanged));
        /// <summary>
        /// Written by OnSelectedItemsChanged, true when more than one item other than the diagram
        /// itself is selected, and read on mouse-up to decide whether a plain click collapses the
        /// selection.
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectionProperty =
            DependencyProperty.Register("IsMultiSelection", typeof(bool), typeof(MindscapeDiagramBehavior), new PropertyMetadata(false));
        /// <summary>
        /// Last viewport reported through ViewportChanged, used as the baseline for the next delta.
        /// </summary>
        private Rect oldRect;
        /// <summary>
        /// Viewport requested through SetViewport, applied by DiagramOnLoaded either at once or
        /// when the surface loads.
        /// </summary>
        private Rect rectViewPort;
        /// <summary>
        /// Assigned only in ReceiveWeakEvent, so it stays null until the first data context change
        /// after attach; while null, every drag and drop handler returns without touching the
        /// event.
        /// </summary>
        private ILogicDiagramViewModel viewModel;
        /// <summary>
        /// Viewport captured by each Loaded event; ResetViewPortCommand returns the surface to it.
        /// </summary>
        private Rect viewPort;
        /// <summary>
        /// True only when Control was the sole modifier at the last left-button press; reset on the
        /// mouse-up path.
        /// </summary>
        private bool isCtrlPressed;
        /// <summary>
        /// Press position, compared on release against the system drag distance.
        /// </summary>
        private Point startpos;

        public ICommand DeleteCommand
        {
            get { return (ICommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }        

        public ICommand MouseUp
        {
            get { return (ICommand)GetValue(MouseUpProperty); }
            set { SetValue(MouseUpProperty, value); }
        }

        /// <summary>
        /// Created in OnAttached, so it is null until the behavior is attached.
        /// </summary>
        public ICommand ResetViewPortCommand { get; private set; }

        public Rect? Viewport
        {
            get { return (Rect?)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }

        public ICommand ViewportChanged
        {
            get { return (ICommand)GetValue(ViewportChangedProperty); }
            set { SetValue(ViewportChangedProperty, value); }
        }

        public bool IsMultiSelection
        {
            get { return (bool)GetValue(IsMultiSelectionProperty); }
            set { SetValue(IsMultiSelectionProperty, value); }
        }

        public ICommand RocketModeCommand { get; private set; }
        /// <summary>
        /// Receives DataContextChanged from the surface, the only listener registered in this
        /// class. Moves the RefreshSelection subscription from the previous view model to the new
        /// one; a data context that is not a LogicDiagramViewModel leaves viewModel null, which
        /// also disables dropping.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.RefreshSelection -= OnFinishedLoadingDiagram;
            }

            viewModel = AssociatedObject.DataContext as LogicDiagramViewModel;
            if (viewModel != null)
            {
                viewModel.RefreshSelection += OnFinishedLoadingDiagram;
            }

            return true;
        }
        protected override void OnAttached()
        {
            WeakEventManager<DiagramSurface, RoutedEventArgs>.AddHandler(AssociatedObject, "Loaded", OnLoaded);
            WeakEventManager<DiagramSurface, EventArgs>.AddHandler(AssociatedObject, "ViewPortChanged", OnViewportChanged);
            WeakEventManager<DiagramSurface, MouseButtonEventArgs>.AddHandler(AssociatedObject, "PreviewMouseLeftButtonDown", OnPreviewMouseLeftButtonDown);
            WeakEventManager<DiagramSurface, MouseButtonEventArgs>.AddHandler(AssociatedObject, "PreviewMouseLeftButtonUp", OnPreviewMouseLeftButtonUp);
            // FinishedLoadingDiagram from the surface and RefreshSelection from the view model
            // both lead to the same selection rebuild.
            WeakEventManager<DiagramSurface, EventArgs>.AddHandler(AssociatedObject, "FinishedLoadingDiagram", OnFinishedLoadingDiagram);
            WeakEventManager<DiagramSurface, KeyEventArgs>.AddHandler(AssociatedObject, "PreviewKeyDown", OnPreviewKeyDown);
            WeakEventManager<DiagramSurface, KeyEventArgs>.AddHandler(AssociatedObject, "PreviewKeyUp", OnPreviewKeyUp);
            WeakEventManager<DiagramSurface, DragEventArgs>.AddHandler(AssociatedObject, "DragEnter", DropTargetDragEnter);
            WeakEventManager<DiagramSurface, DragEventArgs>.AddHandler(AssociatedObject, "DragOver", DropTargetDragOver);
            WeakEventManager<DiagramSurface, DragEventArgs>.AddHandler(AssociatedObject, "DragLeave", DropTargetDragLeave);
            WeakEventManager<DiagramSurface, DragEventArgs>.AddHandler(AssociatedObject, "Drop", DropTargetDrop);
            DataContextChangedEventManager.AddListener(AssociatedObject, this);
            ResetViewPortCommand = new DelegateCommand(ExecuteResetViewPort);
            RocketModeCommand = new RelayCommand(RocketMode, false);
            // Removes the surface's own Undo, Redo and Delete bindings; Delete is instead handled
            // in OnPreviewKeyDown through DeleteCommand.
            DisableApplicationCommands();

            base.OnAttached();
        }
        private static void OnViewPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as MindscapeDiagramBehavior;
            if (behavior == null)
            {
                return;
            }

            Rect? rect = e.NewValue as Rect?;

            if (rect == null)
            {
                return;
            }

            behavior.SetViewport((Rect)rect);
        }

        /// <summary>
        /// Reads the payload stored under the "DragDropItemsControl" format. A collection is
        /// filtered to its ISerializedEntity members, possibly none. A single entity is wrapped in
        /// a one-element array. Anything else, including a payload without that format, yields
        /// null, which is handed to the view model as is.
        /// </summary>
        private static IEnumerable<ISerializedEntity> ConvertToMultiTransferObject(DragEventArgs e)
        {
            var multiSelect = e.Data.GetData("DragDropItemsControl") as IEnumerable<ISerializable>;
            if (multiSelect != null)
            {
                return multiSelect.OfType<ISerializedEntity>();
            }

            var singleSelect = e.Data.GetData("DragDropItemsControl") as ISerializedEntity;
            if (singleSelect != null)
            {
                return new[] { singleSelect };
            }

            return null;
        }

        /// <summary>
        /// Allows zooming out as far as 0.001 and fits the whole diagram into view; when the first
        /// fit ends within 0.001 of an effective zoom of 0.1, the fit runs a second time.
        /// </summary>
        private void RocketMode(object obj)
        {
            using (MouseCursor.Create())
            {
                MouseWheelZoom.SetMinimumZoom(AssociatedObject, 0.001);

                AssociatedObject.ScrollViewer.SizeToFit();

                if (Math.Abs(AssociatedObject.ScrollViewer.EffectiveZoom - 0.1) < 0.001)
                {
                    AssociatedObject.ScrollViewer.SizeToFit();
                }
            }
        }

        private void OnFinishedLoadingDiagram(object sender, EventArgs eventArgs)
        {
            // Unsubscribed while the selection is rebuilt, so that any SelectedItemsChanged raised
            // by the clearing below cannot reset the IsSelected flags the loops read.
            WeakEventManager<DiagramSurface, EventArgs>.RemoveHandler(AssociatedObject, "SelectedItemsChanged", OnSelectedItemsChanged);

            // Assigning a fresh object first makes the following null assignment a real change, so
            // the surface clears its selection even when SelectedItem was already null.
            AssociatedObject.SelectedItem = new object();
            AssociatedObject.SelectedItem = null; // Im Update Fall müssen die Nodes wieder neu selektiert werden

            foreach (var n in AssociatedObject.Diagram.Nodes.OfType<ILogicNodeViewModel>().Where(n => n.IsSelected))
            {
                AssociatedObject.SelectItem(n);
            }

            // im Update Fall sind die Nodes und connections neu erzeugt wurden
            foreach (var c in AssociatedObject.Diagram.Connections.OfType<ConnectionViewModel>().Where(c => c.IsSelected))
            {
                AssociatedObject.SelectItem(c);
            }

            // One explicit call then syncs IsMultiSelection and the flags with the rebuilt
            // selection before the handler is attached again.
            OnSelectedItemsChanged(AssociatedObject, EventArgs.Empty);

            AssociatedObject.Focus();

            WeakEventManager<DiagramSurface, EventArgs>.AddHandler(AssociatedObject, "SelectedItemsChanged", OnSelectedItemsChanged);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Down || keyEventArgs.Key == Key.Right || keyEventArgs.Key == Key.Left)
            {
                // Arrow keys stay usable inside a SelsatiaListBox or a popup; anywhere else they
                // are marked handled, so later handlers that skip handled events never see them.
                if (UiHelper.GetVisualParent<SelsatiaListBox>(keyEventArgs.OriginalSource) != null)
                {
                    return;
                }

                if (UiHelper.GetPopupRoot(50, keyEventArgs.OriginalSource) != null)
                {
                    return;
                }

                keyEventArgs.Handled = true;
            }
            //Wird nur benötigt, wenn die Abhängigkeit
            //im DragActionBinding der DiagramSurface besteht!
            if (keyEventArgs.Key == Key.LeftCtrl || keyEventArgs.Key == Key.RightCtrl)
            {
                // Pulls the DragAction binding's source value again, so a value that depends on
                // the Ctrl state is picked up while the key changes.
                var b = BindingOperations.GetBindingExpression(AssociatedObject, DiagramSurface.DragActionProperty);
                b.UpdateTarget();
            }
            object deletedItem;
            if (keyEventArgs.Key == Key.Delete && DeleteCommand != null)
            {
                // The selection comes from the nearest DiagramSurface above the key source. It is
                // captured before the deferred call, so selection changes in between do not alter
                // what gets deleted. A source outside any surface deletes nothing.
                var n = UiHelper.GetVisualParent<DiagramSurface>(keyEventArgs.OriginalSource);
                if (n == null)
                {
                    return;
                }
                deletedItem = n.SelectedItem;
                if (DeleteCommand != null)
                {
                    // Deferred to ApplicationIdle so the command runs after the key event has
                    // finished routing.
                    Dispatch.Action(() =>
                    {
                        DeleteCommand.Execute(deletedItem);
                    }, DispatcherPriority.ApplicationIdle);
                }
            }
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Down || keyEventArgs.Key == Key.Right || keyEventArgs.Key == Key.Left)
            {
                keyEventArgs.Handled = true;
            }
            //Wird nur benötigt, wenn die Abhängigkeit
            //im DragActionBinding der DiagramSurface besteht!
            if (keyEventArgs.Key == Key.LeftCtrl || keyEventArgs.Key == Key.RightCtrl)
            {
                var b = BindingOperations.GetBindingExpression(AssociatedObject, DiagramSurface.DragActionProperty);
                b.UpdateTarget();
            }
        }

        private void DiagramOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Zoom is saved before the viewport is reset and restored after translating, so
            // applying a viewport only moves the view; without a ScrollViewer only the size part
            // is applied.
            var zoom = AssociatedObject.Zoom;

            // Acts as a one-shot Loaded handler; when SetViewport calls it directly, the removal
            // does nothing.
            AssociatedObject.Loaded -= DiagramOnLoaded;

            // Example: a request of (120, 80, 800, 600) first sets (0, 0, 800, 600), then
            // translates by 120 and 80.
            AssociatedObject.SetViewport(new Rect(0, 0, rectViewPort.Width, rectViewPort.Height));

            if (AssociatedObject.ScrollViewer != null)
            {
                AssociatedObject.ScrollViewer.TranslateViewport(rectViewPort.X, rectViewPort.Y);
                AssociatedObject.Zoom = zoom;
            }
        }

        private void OnViewportChanged(object sender, EventArgs eventArgs)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            if (ViewportChanged != null)
            {
                var rect = AssociatedObject.GetViewport();
                var deltaX = rect.X - oldRect.X;
                var deltaY = rect.Y - oldRect.Y;
                var deltaHeight = rect.Height - oldRect.Height;
                var deltaWidth = rect.Width - oldRect.Width;

                // Example: against an old rect of (0, 0, 800, 600), a new rect of (0.0000005, 0,
                // 800, 600) stays silent, while (10, 0, 800, 600) executes the command with the
                // new rect.
                if (Math.Abs(deltaX) > Epsilon || Math.Abs(deltaY) > Epsilon || Math.Abs(deltaHeight) > Epsilon || Math.Abs(deltaWidth) > Epsilon)
                {
                    ViewportChanged.Execute(rect);
                }
                // The baseline moves even when nothing was reported, but only while a command is
                // bound, so the first change after binding is compared against the last rect seen
                // before.
                oldRect = rect;
            }
        }

        private void DropTargetDragEnter(object sender, DragEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // The view model picks the allowed effect from the payload; marking the event handled
            // stops later handlers that skip handled events.
            e.Effects = viewModel.CanDrop(ConvertToMultiTransferObject(e));
            e.Handled = true;
        }

        private void DropTargetDragLeave(object sender, DragEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // Leaving the surface reports no allowed effect.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void DropTargetDragOver(object sender, DragEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            e.Effects = viewModel.CanDrop(ConvertToMultiTransferObject(e));
            e.Handled = true;
        }

        private void DropTargetDrop(object sender, DragEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }

            // The drop reports no effect back. The actual drop runs at ApplicationIdle, and the
            // payload and drop position are read from the event args only when that deferred
            // action runs.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            Dispatch.Action(() => viewModel.ExecuteDrop(ConvertToMultiTransferObject(e), CalculateDropPosition(e)), DispatcherPriority.ApplicationIdle);
        }

        private Point CalculateDropPosition(DragEventArgs e)
        {
            Point pt = e.GetPosition(AssociatedObject);
            Point translatedPoint = new Point(pt.X - AssociatedObject.BorderThickness.Left, pt.Y - AssociatedObject.BorderThickness.Top);
            double zoom = 1.0;
            double horizontalOffset = 0.0;
            double verticalOffset = 0.0;
            var scrollViewer = AssociatedObject.ScrollViewer;
            if (scrollViewer != null)
            {
                zoom = scrollViewer.EffectiveZoom;
                horizontalOffset = scrollViewer.HorizontalOffset;
                verticalOffset = scrollViewer.VerticalOffset;
            }
            // Converts a pointer position into diagram units: subtract the border, divide by zoom,
            // add the scroll offset, then snap. Without a ScrollViewer, zoom stays 1 and the
            // offsets stay 0. Example with no border, zoom 2 and offsets (100, 50): a pointer at
            // (230, 120) gives x = 115 + 100 - 30 = 185 and y = 60 + 50 = 110 before snapping.
            // Only x carries the fixed 30.0 shift.
            var x = translatedPoint.X / zoom + horizontalOffset - 30.0;
            x = AssociatedObject.HorizontalSnapSpecifier.GetSnappedValue(x);
            var y = translatedPoint.Y / zoom + verticalOffset;
            y = AssociatedObject.VerticalSnapSpecifier.GetSnappedValue(y);
            return new Point(x, y);
        }

        private void ExecuteResetViewPort()
        {
            SetViewport(viewPort);
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Each Loaded event overwrites this snapshot, so a reset returns to the viewport of
            // the latest load.
            viewPort = AssociatedObject.ScrollViewer == null ? new Rect(0, 0, AssociatedObject.Width, AssociatedObject.Height) : AssociatedObject.GetViewport();
            AssociatedObject.Focus();
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (AssociatedObject.SelectedItem != null)
            {
                AssociatedObject.Focus();
            }

            startpos = mouseButtonEventArgs.GetPosition(AssociatedObject);
            // Exact comparison: Ctrl combined with Shift or Alt counts as not pressed.
            isCtrlPressed = Keyboard.Modifiers == ModifierKeys.Control;

            var connectionPoint = UiHelper.GetVisualParent<PortConnectionPointShape>(mouseButtonEventArgs.OriginalSource);
            if (connectionPoint != null)
            {
                // The press is forwarded to the port shape under the pointer and marked handled,
                // so the surface's own handlers that skip handled events do not also process it.
                connectionPoint.InjectMouseDown(mouseButtonEventArgs);
                mouseButtonEventArgs.Handled = true;
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (MouseUp != null)
            {
                // With Ctrl held, the selection is left as the surface made it.
                if (!isCtrlPressed)
                {
                    // Returning here skips the MouseUp command for this release.
                    if (!(Mouse.DirectlyOver is Visual))
                    {
                        return;
                    }

                    // When UiHelper finds a DiagramSurface above the element under the pointer
                    // within the given search limit, the selection is cleared with the same
                    // object-then-null assignment used after loading.
                    if (UiHelper.GetVisualParent<DiagramSurface>(7, Mouse.DirectlyOver) != null)
                    {
                        AssociatedObject.SelectedItem = new object();
                        AssociatedObject.SelectedItem = null;
                    }
                    else if (IsMultiSelection)
                    {
                        var position = mouseButtonEventArgs.GetPosition(AssociatedObject);
                        var delta = startpos - position;
                        // A release within the system drag distance counts as a click. Example
                        // with limits of 4: a press at (100, 100) and a release at (103, 98)
                        // collapses a multi-selection to the clicked node, while a release at
                        // (110, 100) keeps it.
                        if (Math.Abs(delta.X) <= SystemParameters.MinimumHorizontalDragDistance && Math.Abs(delta.Y) <= SystemParameters.MinimumVerticalDragDistance)
                        {
                            AssociatedObject.SelectedItem = new object();
                            AssociatedObject.SelectedItem = null;

                            var nodeElement = UiHelper.GetVisualParent<DiagramNodeElement>(Mouse.DirectlyOver);
                            if (nodeElement != null)
                            {
                                AssociatedObject.SelectItem(nodeElement.Node);
                                // Called directly so the flags and IsMultiSelection follow the new
                                // single selection at once.
                                OnSelectedItemsChanged(this, EventArgs.Empty);
                            }
                        }
                    }
                }

                // The command is read again at idle time because the binding may have been cleared
                // in between.
                isCtrlPressed = false;
                // im Update Fall sind die Nodes und connections neu erzeugt wurden => im Dispatcher
                Dispatch.Action(() =>
                {
                    if (MouseUp == null)
                    {
                        return;
                    }
                    MouseUp.Execute(null);
                }, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Stores the request, then applies it at once if the surface is loaded; otherwise it waits
        /// for the Loaded event.
        /// </summary>
        private void SetViewport(Rect rect)
        {
            rectViewPort = rect;
            if (AssociatedObject.IsLoaded)
            {
                DiagramOnLoaded(null, null);
            }
            else
            {
                AssociatedObject.Loaded += DiagramOnLoaded;
            }
        }

        private void OnSelectedItemsChanged(object sender, EventArgs eventArgs)
        {
            // The surface's DataContext is excluded from the count. Example: SelectedItems holding
            // the diagram and one node gives 1, so that node becomes SelectedItem and
            // IsMultiSelection is false.
            var numberOfSelectedItems = AssociatedObject.SelectedItems.Count(x => x != AssociatedObject.DataContext);
            IsMultiSelection = numberOfSelectedItems > 1;

            if (numberOfSelectedItems == 1)
            {
                AssociatedObject.SelectedItem = AssociatedObject.SelectedItems.FirstOrDefault(x => x != AssociatedObject.DataContext);
            }

            // Every node and connection view model gets its flag from membership, so items that
            // have left the selection are cleared as well.
            foreach (var node in AssociatedObject.Diagram.Nodes.OfType<ILogicNodeViewModel>())
            {
                node.IsSelected = AssociatedObject.SelectedItems.Contains(node);
            }
            foreach (var connection in AssociatedObject.Diagram.Connections.OfType<ConnectionViewModel>())
            {
                connection.IsSelected = AssociatedObject.SelectedItems.Contains(connection);
            }
        }

        private void DisableApplicationCommands()
        {
            RemoveCommand(ApplicationCommands.Undo);
            RemoveCommand(ApplicationCommands.Redo);
            RemoveCommand(ApplicationCommands.Delete);
        }

        private void RemoveCommand(RoutedUICommand command)
        {
            // Only the first binding for the command is removed; a missing binding is ignored.
            var cmdBinding = AssociatedObject.CommandBindings.OfType<CommandBinding>().FirstOrDefault(x => x.Command == command);
            if (cmdBinding != null)
            {
                AssociatedObject.CommandBindings.Remove(cmdBinding);
            }
        }
    }
}
