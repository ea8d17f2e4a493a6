/*
 * Handles mouse and keyboard input for a diagram node template. Children marked with
 * IsMouseActiveElement are sorted into exact ContentControls, which act as content areas, and all
 * others, which act as icons. Preview handlers on the enclosing Grid highlight icons on hover, run
 * a Button's command on a click that stays within the system drag distance, and open or block the
 * context menu. While the diagram view model reports IsSimulationRunning, left-button and move
 * handling is skipped, right clicks are swallowed, and arrow keys are handled unless they come
 * from an ItemsControl. The field startpos links a left button down to its button up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Sollemex.LogicModule.Editor.ViewModels;
using Mindscape.WpfDiagramming;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    public class DiagramNodeBehavior : Behavior<Grid>
    {
        /// <summary>
        /// Attached flag read from each child once, at attach time. Only children set to true are
        /// tracked, and later changes to the flag are not picked up.
        /// </summary>
        public static readonly DependencyProperty IsMouseActiveElementProperty =
            DependencyProperty.RegisterAttached(
                "IsMouseActiveElement",
                typeof(bool),
                typeof(DiagramNodeBehavior),
                new PropertyMetadata(false));

        private ILogicDiagramViewModel diagramDataContext;

        /// <summary>
        /// Content areas tested by CheckBoundaries. Over these areas the node is not treated as
        /// hovered and icons are not checked.
        /// </summary>
        private List<ContentControl> hiddenList;

        /// <summary>
        /// Every other marked child. These get IsMouseOver and IsClicked set, and a Button among
        /// them has its command run on click.
        /// </summary>
        private List<FrameworkElement> iconList;

        private Grid parent;

        /// <summary>
        /// Mouse position relative to the diagram surface at left button down, compared with the
        /// position at button up to tell a click from a drag.
        /// </summary>
        private Point startpos;

        private DiagramSurface diagramSurface;

        /// <summary>
        /// Returns false for a null object instead of throwing.
        /// </summary>
        public static bool GetIsMouseActiveElement(DependencyObject obj)
        {
            if (obj == null)
                return false;

            return (bool)obj.GetValue(IsMouseActiveElementProperty);
        }

        public static void SetIsMouseActiveElement(DependencyObject obj, bool value)
        {
            if (obj == null)
                return;

            obj.SetValue(IsMouseActiveElementProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            iconList = new List<FrameworkElement>();
            hiddenList = new List<ContentControl>();

            var cp = UiHelper.GetVisualParent<ContentPresenter>(AssociatedObject);

            // If either ancestor is missing, the method returns before any handler is attached,
            // leaving both lists empty.
            if (cp == null)
                return;

            parent = UiHelper.GetVisualParent<Grid>(cp);

            if (parent == null)
                return;

            diagramSurface = UiHelper.GetVisualParent<DiagramSurface>(AssociatedObject);
            diagramDataContext = diagramSurface.DataContext as LogicDiagramViewModel;

            foreach (var child in UiHelper.GetVisualChildren<FrameworkElement>(AssociatedObject).ToList())
            {
                if (GetIsMouseActiveElement(child) == false)
                    continue;

                // Exact type test: a ContentControl subclass such as Button goes to iconList, not
                // hiddenList.
                if (child.GetType() == typeof(ContentControl))
                {
                    hiddenList.Add(child as ContentControl);
                    continue;
                }
                iconList.Add(child);
            }

            // Handlers go on the outer Grid found above the ContentPresenter, so preview events
            // for input anywhere inside that Grid reach them.
            WeakEventManager<Grid, RoutedEventArgs>.AddHandler(parent, "Unloaded", OnUnloaded);
            WeakEventManager<Grid, MouseEventArgs>.AddHandler(parent, "PreviewMouseMove", OnPreviewMouseMove);
            WeakEventManager<Grid, MouseButtonEventArgs>.AddHandler(parent, "PreviewMouseLeftButtonDown", OnPreviewMouseLeftButtonDown);
            WeakEventManager<Grid, MouseButtonEventArgs>.AddHandler(parent, "PreviewMouseLeftButtonUp", OnPreviewMouseLeftButtonUp);
            WeakEventManager<Grid, MouseButtonEventArgs>.AddHandler(parent, "PreviewMouseRightButtonDown", OnPreviewMouseRightButtonDown);
            WeakEventManager<Grid, MouseButtonEventArgs>.AddHandler(parent, "PreviewMouseRightButtonUp", OnPreviewMouseRightButtonUp);
            WeakEventManager<Grid, MouseEventArgs>.AddHandler(parent, "MouseLeave", OnMouseLeave);
            WeakEventManager<Grid, KeyEventArgs>.AddHandler(parent, "PreviewKeyDown", OnPreviewKeyDown);
        }

        /// <summary>
        /// True when the mouse is inside any hiddenList control. Each control's bounds are (0, 0,
        /// ActualWidth, ActualHeight) in its own space, compared with the mouse position read
        /// relative to that control. Example: a 40x20 control with the mouse at (10, 25) gives
        /// false because 25 is above 20. An empty list gives false.
        /// </summary>
        private bool CheckBoundaries(MouseEventArgs mouseEventArgs)
        {
            return hiddenList.Select(content => new 
                                        { content, rect = new Rect(0, 0, content.ActualWidth, content.ActualHeight) })
                                        .Select(c => new 
                                            { c, pos = mouseEventArgs.GetPosition(c.content)})
                                            .Select(c => c.c.rect.Contains(c.pos)).Any(isin => isin);
        }

        private void OnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            // Removes the arrow cursor that OnPreviewMouseMove may have forced.
            Mouse.OverrideCursor = null;
            SelsatiaAttachedProperties.SetIsMouseOver(AssociatedObject, false);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (diagramDataContext.IsSimulationRunning)
                return;

            startpos = mouseButtonEventArgs.GetPosition(diagramSurface);

            // A press over a content area is marked handled, so it stops routing there.
            if (CheckBoundaries(mouseButtonEventArgs))
                mouseButtonEventArgs.Handled = true;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key == Key.Up || keyEventArgs.Key == Key.Down || keyEventArgs.Key == Key.Right || keyEventArgs.Key == Key.Left)
            {
                if (diagramDataContext.IsSimulationRunning)
                {
                    // During a simulation, arrow keys are swallowed unless they came from within
                    // an ItemsControl, which keeps them.
                    if (UiHelper.GetVisualParent<ItemsControl>(30, keyEventArgs.OriginalSource) != null)
                        return;

                    keyEventArgs.Handled = true;
                }
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (diagramDataContext.IsSimulationRunning)
                return;

            //check for open popups
            if (UiHelper.GetPopupRoot(10, mouseButtonEventArgs.OriginalSource) != null)
                return;

            // A release within MinimumHorizontalDragDistance and MinimumVerticalDragDistance of
            // startpos counts as a click. Example: with both at 4, a press at (100, 100) and a
            // release at (103, 97) give a diff of (-3, 3), which is a click; a release at (106,
            // 100) is not.
            var pos = mouseButtonEventArgs.GetPosition(diagramSurface);
            var diff = startpos - pos;

            if (System.Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance 
                && System.Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
            {
                foreach (var icon in iconList)
                {
                    var rect = new Rect(0, 0, icon.ActualWidth, icon.ActualHeight);
                    var posInButton = mouseButtonEventArgs.GetPosition(icon);
                    var clicked = rect.Contains(posInButton);
                    // IsClicked is set on every icon: true for each icon under the mouse, false
                    // for the rest. A Button's command runs only when CanExecute(null) allows it.
                    SelsatiaAttachedProperties.SetIsClicked(icon, clicked);
                    if (clicked)
                    {
                        var button = icon as Button;
                        if (button != null && button.Command != null && button.Command.CanExecute(null))
                            button.Command.Execute(null);
                    }
                }
            }
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            if (diagramDataContext.IsSimulationRunning)
                return;

            // Hover state is frozen while the left button is held, so dragging changes neither
            // highlights nor the cursor.
            if (mouseEventArgs.LeftButton == MouseButtonState.Pressed)
                return;

            var ismouseover = CheckBoundaries(mouseEventArgs);

            // The node's IsMouseOver is the inverse of being over content, so the node counts as
            // hovered only outside the content areas.
            SelsatiaAttachedProperties.SetIsMouseOver(AssociatedObject, !ismouseover);

            // Icons are checked only outside content areas. The loop stops at the first icon under
            // the mouse, so icons after it keep their previous IsMouseOver value.
            if (ismouseover == false)
            {
                foreach (var icon in iconList)
                {
                    var rect = new Rect(0, 0, icon.ActualWidth, icon.ActualHeight);
                    var posInButton = mouseEventArgs.GetPosition(icon);
                    var isover = rect.Contains(posInButton);

                    SelsatiaAttachedProperties.SetIsMouseOver(icon, isover);

                    if (isover)
                    {
                        ismouseover = true;
                        break;
                    }
                }
            }
            // The cursor is an arrow over a content area or an icon; otherwise the override is
            // removed.
            Mouse.OverrideCursor = ismouseover ? Cursors.Arrow : null;
        }

        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // During a simulation the press is swallowed and any open menu is closed, so no
            // context menu appears.
            if (diagramDataContext.IsSimulationRunning)
            {
                mouseButtonEventArgs.Handled = true;
                if (AssociatedObject.ContextMenu != null)
                    AssociatedObject.ContextMenu.IsOpen = false;
                return;
            }

            if (CheckBoundaries(mouseButtonEventArgs) == false)
            {
                if (AssociatedObject.ContextMenu != null)
                {
                    // The menu binds to the diagram view model, while Tag carries the node's own
                    // data context, so the menu can reach both.
                    AssociatedObject.ContextMenu.DataContext = diagramDataContext;
                    AssociatedObject.ContextMenu.Tag = AssociatedObject.DataContext;
                    AssociatedObject.ContextMenu.IsOpen = true;
                }
            }
        }

        private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Outside a simulation the button up is left alone. During a simulation it is
            // swallowed and the menu is closed once more.
            if (diagramDataContext.IsSimulationRunning == false)
                return;

            mouseButtonEventArgs.Handled = true;
            if (AssociatedObject.ContextMenu != null)
                AssociatedObject.ContextMenu.IsOpen = false;
        }

        /// <summary>
        /// Resets state on unload: closes the menu, clears the global cursor override and sets each
        /// icon's IsClicked to false.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (AssociatedObject != null && AssociatedObject.ContextMenu != null)
                AssociatedObject.ContextMenu.IsOpen = false;

            Mouse.OverrideCursor = null;
            iconList.ForEach(icon => SelsatiaAttachedProperties.SetIsClicked(icon, false));
        }
    }
}
