/*
 * Defines a templated items control for a building type entry in a zoom tree. It carries a header
 * image, a type name, create-child and zoom-in commands, and a bubbling ZoomIn routed event. The
 * template parts are only declared, because the class never looks them up, so their wiring lives
 * in the template. The image and name bind two-way by default, while the commands bind one-way.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selsatia.Sollemex.CustomControls
{
    [TemplatePart(Name = "PART_HeaderImage", Type = typeof(Image))]
    [TemplatePart(Name = "PART_HeaderName", Type = typeof(SelsatiaLabel))]
    [TemplatePart(Name = "PART_ListBoxChilds", Type = typeof(SelsatiaZoomTreeViewItem))]
    public class SelsatiaZoomElementBuildingTypeTreeItem : ItemsControl
    {
        /// <summary>
        /// Bubbles from the element that raises it up through its ancestors; nothing in this class
        /// raises it.
        /// </summary>
        public static readonly RoutedEvent ZoomInEvent = EventManager.RegisterRoutedEvent("ZoomIn",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelsatiaZoomElementBuildingTypeTreeItem));

        public static readonly DependencyProperty HeaderImageProperty =
            DependencyProperty.Register("HeaderImage", typeof(ImageSource), typeof(SelsatiaZoomElementBuildingTypeTreeItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty BuildingTypeNameProperty =
            DependencyProperty.Register("BuildingTypeName", typeof(string),
                typeof(SelsatiaZoomElementBuildingTypeTreeItem),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        /// <summary>
        /// Both commands are registered without metadata, so each is null until set, and this class
        /// never executes either one.
        /// </summary>
        public static readonly DependencyProperty CreateChildCommandProperty =
            DependencyProperty.Register(nameof(CreateChildCommand), typeof(ICommand),
                typeof(SelsatiaZoomElementBuildingTypeTreeItem));

        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register(
            nameof(ZoomInCommand), typeof(ICommand), typeof(SelsatiaZoomElementBuildingTypeTreeItem));

        /// <summary>
        /// Wraps the routed event as a CLR event, so XAML and code can attach handlers to it by
        /// name.
        /// </summary>
        public event RoutedEventHandler ZoomIn
        {
            add => AddHandler(ZoomInEvent, value);
            remove => RemoveHandler(ZoomInEvent, value);
        }

        public ICommand ZoomInCommand
        {
            get => (ICommand)GetValue(ZoomInCommandProperty);
            set => SetValue(ZoomInCommandProperty, value);
        }

        public ICommand CreateChildCommand
        {
            get => (ICommand)GetValue(CreateChildCommandProperty);
            set => SetValue(CreateChildCommandProperty, value);
        }

        public ImageSource HeaderImage
        {
            get => (ImageSource)GetValue(HeaderImageProperty);
            set => SetValue(HeaderImageProperty, value);
        }

        public string BuildingTypeName
        {
            get => (string)GetValue(BuildingTypeNameProperty);
            set => SetValue(BuildingTypeNameProperty, value);
        }
    }
}
