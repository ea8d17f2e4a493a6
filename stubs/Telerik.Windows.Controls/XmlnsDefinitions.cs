// Stand-in for the Telerik WPF controls: maps the Telerik XAML schema, the one the views name,
// to the namespaces of this assembly.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Data")]

namespace Telerik.Windows
{
	using System.Windows;

	/// <summary>Routed event arguments of the Telerik controls.</summary>
	public class RadRoutedEventArgs : RoutedEventArgs
	{
	}
}

namespace Telerik.Windows.Input
{
	/// <summary>Holds the namespace that the KNX data point list imports; no member of it is used.</summary>
	public static class InputNamespace
	{
	}
}
