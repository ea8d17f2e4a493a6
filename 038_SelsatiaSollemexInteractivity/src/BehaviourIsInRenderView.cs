/*
 * Computes which tile groups and tiles inside a named ListView are visible and writes the results
 * onto their view models. Each key or mouse press on the associated UserControl starts a pass over
 * the visual tree under TileViewContainer. The pass tests each element's bounds against its
 * parents and sets IsInView and IsTinyTile on IStructureItem data contexts. It also folds the
 * visibility of the GhostItem tiles into one flag, AllGhostsAreInView, on the container's tile
 * view model.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    public class BehaviourIsInRenderView : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Root searched for the tile ListView; while it is null, a pass changes nothing.
        /// </summary>
        public static readonly DependencyProperty TileViewContainerProperty =
                    DependencyProperty.Register(
                        "TileViewContainer",
                        typeof(UserControl),
                        typeof(BehaviourIsInRenderView),
                        new PropertyMetadata(null));

        public static readonly DependencyProperty TileViewNameProperty =
                    DependencyProperty.Register(
                        "TileViewName",
                        typeof(string),
                        typeof(BehaviourIsInRenderView),
                        new PropertyMetadata(null));

        public UserControl TileViewContainer
        {
            get => (UserControl)GetValue(TileViewContainerProperty);

            set => SetValue(TileViewContainerProperty, value);
        }

        public string TileViewName
        {
            get => (string)this.GetValue(TileViewNameProperty);

            set => this.SetValue(TileViewNameProperty, value);
        }

        protected override void OnAttached()
        {
            // Only a UserControl gets the handlers, so on any other element the behavior stays
            // inert.
            if (AssociatedObject is UserControl)
            {
                AssociatedObject.PreviewKeyDown += this.AssociatedObjectPreviewKeyDown;
                AssociatedObject.PreviewMouseDown += this.AssociatedObjectPreviewMouseDown;
            }

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject is UserControl)
            {
                AssociatedObject.PreviewKeyDown -= this.AssociatedObjectPreviewKeyDown;
                AssociatedObject.PreviewMouseDown -= this.AssociatedObjectPreviewMouseDown;
            }

            base.OnDetaching();
        }

        /// <summary>
        /// Moves the element's top-left corner into the parent's coordinates, builds its bounds
        /// from RenderSize and intersects them with the parent's own area, where an empty result
        /// means no overlap. Example: a 40 by 40 element at (100, -50) in a 200 by 200 parent spans
        /// y from -50 to -10, misses 0 to 200, and is out of view.
        /// </summary>
        private static bool IsInView(UIElement element, UIElement parent)
        {
            Point relativeLocation = element.TransformToVisual(parent).Transform(new Point(0, 0));
            Rect elementBounds = new Rect(relativeLocation.X, relativeLocation.Y, element.RenderSize.Width, element.RenderSize.Height);
            Rect control = new Rect(0, 0, parent.RenderSize.Width, parent.RenderSize.Height);
            elementBounds.Intersect(control);

            return !elementBounds.IsEmpty;
        }

        private void SetIsInViewForAllItems()
        {
            if (this.TileViewContainer != null)
            {
                var tileView = UiHelper.GetVisualChildren<ListView>(this.TileViewContainer).FirstOrDefault(t => t.Name == this.TileViewName);

                if (tileView == null)
                {
                    return;
                }

                // Finds the container of the single GhostItem in ItemsSource; SingleOrDefault
                // throws when ItemsSource holds more than one GhostItem.
                var item = UiHelper.GetVisualChildren<ListViewItem>(tileView)
                    .SingleOrDefault(i => i.DataContext == tileView.ItemsSource.OfType<GhostItem>().SingleOrDefault());

                // With no ghost container found, the flag starts true; otherwise it starts from
                // whether that container overlaps the tile view.
                var renderToolIsVisible = item == null || IsInView(item, tileView);

                foreach (var structureGroup in UiHelper.GetVisualChildren<ListView>(tileView))
                {
                    var container = structureGroup.DataContext as IStructureItem;

                    if (container != null)
                    {
                        container.IsTinyTile = false;
                        container.IsInView = IsInView(structureGroup, tileView);

                        foreach (var structureItem in UiHelper.GetVisualChildren<ListViewItem>(structureGroup))
                        {
                            var subContainer = structureItem.DataContext as IStructureItem;

                            if (structureItem.DataContext is Universal.Collections.GhostItem)
                            {
                                // A ghost keeps the flag true only if its group is in view and it
                                // overlaps both its group and the tile view, so one hidden ghost
                                // makes the whole flag false.
                                renderToolIsVisible = renderToolIsVisible && container.IsInView && IsInView(structureItem, structureGroup) && IsInView(structureItem, tileView);
                            }
                            else if (subContainer != null)
                            {
                                subContainer.IsTinyTile = true;
                                // A tile counts as in view only when its group does and it also
                                // overlaps that group.
                                subContainer.IsInView = container.IsInView && IsInView(structureItem, structureGroup);
                            }
                        }
                    }
                }

                var dataContext = this.TileViewContainer.DataContext;

                var viewModelIncarnator = dataContext as IViewModelIncarnator<ITileContainerViewModel>;

                // A data context that wraps the view model is tried first and returns early, and
                // one that is the view model is set directly; any other data context gets no
                // update.
                if (viewModelIncarnator != null)
                {
                    viewModelIncarnator.ViewModel.AllGhostsAreInView = renderToolIsVisible;
                    return;
                }

                var viewModel = dataContext as ITileContainerViewModel;

                if (viewModel != null)
                {
                    viewModel.AllGhostsAreInView = renderToolIsVisible;
                }
            }
        }

        /// <summary>
        /// Preview events tunnel, so the pass runs before the children handle the press and
        /// measures the layout as it was at that moment.
        /// </summary>
        private void AssociatedObjectPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SetIsInViewForAllItems();
        }

        private void AssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.SetIsInViewForAllItems();
        }
    }
}
