// Stand-in for Prism 6/7 (the "Prism" assembly of Prism.Core and Prism.Wpf): XAML namespace, the bootstrapper
// base, and the small namespaces the Sollemex parts import. Written from the Sollemex callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

#if OLD_PRISM
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions.Behaviors")]
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Commands")]
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Interactivity")]
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Interactivity.InteractionRequest")]
#else
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions.Behaviors")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Commands")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Interactivity.InteractionRequest")]
#endif

#if OLD_PRISM
namespace Microsoft.Practices.Prism
#else
namespace Prism.Common
#endif
{
	/// <summary>Splits navigation URIs into their path and query.</summary>
	public static class UriParsingHelper
	{
		public static string GetQuery(Uri uri) => Regions.NavigationContext.GetQuery(uri);

		/// <summary>The path of the URI, with a leading slash also for a relative one.</summary>
		public static string GetAbsolutePath(Uri uri)
		{
			return (uri.IsAbsoluteUri ? uri : new Uri(new Uri("http://localhost", UriKind.Absolute), uri)).AbsolutePath;
		}

#if OLD_PRISM
		public static UriQuery ParseQuery(Uri uri) => new UriQuery(GetQuery(uri));
#else
		public static Regions.NavigationParameters ParseQuery(Uri uri) => new Regions.NavigationParameters(GetQuery(uri));
#endif
	}
#if OLD_PRISM

	/// <summary>The query of a navigation URI as names and text values; a missing name gives null.</summary>
	public class UriQuery : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

		public UriQuery()
		{
		}

		public UriQuery(string query)
		{
			foreach (var pair in new Regions.NavigationParameters(query)) Add(pair.Key, (string)pair.Value);
		}

		public string this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

		public void Add(string name, string value) => entries.Add(new KeyValuePair<string, string>(name, value));

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => entries.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		public override string ToString() => entries.Count == 0 ? string.Empty : "?" + string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value ?? string.Empty)));
	}
#endif
}

#if !OLD_PRISM

namespace Prism.Ioc
{
	/// <summary>Resolves types from the program's container.</summary>
	public interface IContainerProvider
	{
		object Resolve(Type type);
	}
}

namespace Prism.Extensions
{
	// The parts import this namespace and call nothing from it.
	internal static class NamespaceMarker
	{
	}
}
#endif
