// <summary>
//   Definiert die SelsatiaZoomElementBuildingType-Klasse.
// </summary>

namespace Selsatia.Sollemex.CustomControls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
///     Dieser Element zeigt eine Selsatia Building Type Bilder und Taxt auf seinen Contents.
///     Anders als <see cref="SelsatiaZoomElement" /> verlanget dieser Element kein ObserveableModelList.
///     Da die ItemsControl in Anzeigepunkte definiert, können mehrere Controller direkt unter
///     diesem Elements angezeigt werden.
/// </summary>
[TemplatePart(Name = "PART_HeaderImage", Type = typeof(Image))]
[TemplatePart(Name = "PART_HeaderName", Type = typeof(SelsatiaLabel))]
[TemplatePart(Name = "PART_ListBoxChilds", Type = typeof(SelsatiaZoomListBox))]
public class SelsatiaZoomElementBuildingType : ItemsControl
{
    /// <summary>
    ///     Identifiziert das <see cref="ZoomIn" /> Routed Event.
    /// </summary>
    public static readonly RoutedEvent ZoomInEvent = EventManager.RegisterRoutedEvent("ZoomIn",
        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelsatiaZoomElementBuildingType));

    /// <summary>
    ///     Identifiziert die <see cref="ZoomInBuildingCommand" /> Abhängigkeitseigenschaft.
    /// </summary>
    public static readonly DependencyProperty ZoomInBuildingCommandProperty =
        DependencyProperty.Register("ZoomInBuildingCommand",
            typeof(ICommand), typeof(SelsatiaZoomElementBuildingType));

    /// <summary>
    ///     Identifiziert die <see cref="HeaderImage" /> Abhängigkeitseigenschaft.
    /// </summary>
    public static readonly DependencyProperty HeaderImageProperty =
        DependencyProperty.Register("HeaderImage", typeof(ImageSource),
            typeof(SelsatiaZoomElementBuildingType), new FrameworkPropertyMetadata(default(ImageSource),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    ///     Identifiziert die <see cref="BuildingTypeName" /> Abhängigkeitseigenschaft.
    /// </summary>
    public static readonly DependencyProperty BuildingTypeNameProperty =
        DependencyProperty.Register("BuildingTypeName", typeof(string),
            typeof(SelsatiaZoomElementBuildingType), new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    ///     Identifiziert die <see cref="CreateChildCommand" /> Abhängigkeitseigenschaft.
    /// </summary>
    public static readonly DependencyProperty CreateChildCommandProperty =
        DependencyProperty.Register("CreateChildCommand",
            typeof(ICommand), typeof(SelsatiaZoomElementBuildingType));

    /// <summary>
    /// Bubbling lets a parent handle zoom-in from any of these elements; this class never raises
    /// the event itself.
    /// </summary>
    public event RoutedEventHandler ZoomIn
    {
        add => AddHandler(ZoomInEvent, value);
        remove => RemoveHandler(ZoomInEvent, value);
    }

    /// <summary>
    /// This command is only stored; the control has no input handling of its own, so the template
    /// has to bind it.
    /// </summary>
    public ICommand ZoomInBuildingCommand
    {
        get => (ICommand)GetValue(ZoomInBuildingCommandProperty);
        // ZoomInBuildingCommand and CreateChildCommand register no metadata, so they default to
        // null and do not bind two-way.
        set => SetValue(ZoomInBuildingCommandProperty, value);
    }

    /// <summary>
    ///     Gets or sets the create child command.
    /// </summary>
    /// <value>
    ///     The create child command.
    /// </value>
    public ICommand CreateChildCommand
    {
        // The child list part in the template is expected to bind this to create new entries under
        // the building type.
        get => (ICommand)GetValue(CreateChildCommandProperty);
        set => SetValue(CreateChildCommandProperty, value);
    }

    /// <summary>
    ///     Gets or sets the header image.
    /// </summary>
    /// <value>
    ///     The header image.
    /// </value>
    public ImageSource HeaderImage
    {
        // Image and name bind two-way by default, so edits made in the template flow back to the
        // bound source.
        get => (ImageSource)GetValue(HeaderImageProperty);
        set => SetValue(HeaderImageProperty, value);
    }

    /// <summary>
    ///     Gets or sets the name of the building type.
    /// </summary>
    /// <value>
    ///     The name of the building type.
    /// </value>
    public string BuildingTypeName
    {
        // Defaults to the empty string rather than null, so templates binding the label text never
        // receive null.
        get => (string)GetValue(BuildingTypeNameProperty);
        set => SetValue(BuildingTypeNameProperty, value);
    }
}
