// Stand-in for CefSharp, the Chromium embedding: a browser engine is not rebuilt, so this holds the
// settings, handler interfaces and helpers the Sollemex parts call, and renders nothing.
using System;
using System.Collections.Generic;

namespace CefSharp
{
	public enum LogSeverity
	{
		Default,
		Verbose,
		Info,
		Warning,
		Error,
		Disable = 99
	}

	public enum CefMenuCommand
	{
		NotFound = -1
	}

	[Flags]
	public enum CefEventFlags
	{
		None = 0
	}

	public enum CefFocusSource
	{
		FocusSourceNavigation,
		FocusSourceSystem
	}

	public enum WindowOpenDisposition
	{
		Unknown,
		CurrentTab,
		NewForegroundTab,
		NewBackgroundTab,
		NewPopup,
		NewWindow
	}

	public class CefSettings
	{
		public LogSeverity LogSeverity { get; set; }

		public string CachePath { get; set; }

		public string Locale { get; set; }
	}

	public static class Cef
	{
		public static void EnableHighDPISupport()
		{
		}

		public static bool Initialize(CefSettings settings, bool performDependencyCheck)
		{
			return true;
		}

		/// <summary>Packs the four channels into one 32-bit ARGB value.</summary>
		public static uint ColorSetARGB(uint a, uint r, uint g, uint b)
		{
			return (a << 24) | (r << 16) | (g << 8) | b;
		}
	}

	public interface IBrowser
	{
	}

	public interface IFrame
	{
		string Url { get; }
	}

	public interface IContextMenuParams
	{
	}

	public interface IMenuModel
	{
		bool Clear();
	}

	public interface IRunContextMenuCallback
	{
	}

	public interface IPopupFeatures
	{
	}

	public interface IWindowInfo
	{
	}

	public interface IBrowserSettings
	{
		uint BackgroundColor { get; set; }
	}

	public class BrowserSettings : IBrowserSettings
	{
		public uint BackgroundColor { get; set; }
	}

	public interface IJavascriptObjectRepository
	{
		void Register(string name, object objectToBind, bool isAsync);
	}

	/// <summary>Holds the objects bound to page script by name; a name is bound once.</summary>
	public class JavascriptObjectRepository : IJavascriptObjectRepository
	{
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

		public void Register(string name, object objectToBind, bool isAsync)
		{
			objects.Add(name, objectToBind);
		}
	}

	public interface IWebBrowser : IDisposable
	{
		IJavascriptObjectRepository JavascriptObjectRepository { get; }

		IContextMenuHandler MenuHandler { get; set; }

		ILifeSpanHandler LifeSpanHandler { get; set; }

		IFocusHandler FocusHandler { get; set; }
	}

	public interface IContextMenuHandler
	{
		void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

		bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

		void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);

		bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
	}

	public interface ILifeSpanHandler
	{
		bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

		void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);

		void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

		bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName,
			WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings,
			ref bool noJavascriptAccess, out IWebBrowser newBrowser);
	}

	public interface IFocusHandler
	{
		void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser);

		bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source);

		void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next);
	}

	public static class WebBrowserExtensions
	{
		/// <summary>Runs script in the page; with no engine here there is no page to run it.</summary>
		public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
		{
		}

		public static void ShowDevTools(this IWebBrowser browser)
		{
		}
	}
}
