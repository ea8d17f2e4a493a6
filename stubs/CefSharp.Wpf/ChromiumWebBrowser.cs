// Stand-in for the CefSharp.Wpf browser control: a plain WPF control with the address, handlers,
// settings and script objects the Sollemex parts set; it renders no page.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
	public class ChromiumWebBrowser : Control, IWebBrowser
	{
		public static readonly DependencyProperty AddressProperty =
			DependencyProperty.Register("Address", typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null));

		public string Address
		{
			get { return (string)GetValue(AddressProperty); }
			set { SetValue(AddressProperty, value); }
		}

		public IBrowserSettings BrowserSettings { get; } = new BrowserSettings();

		public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

		public IContextMenuHandler MenuHandler { get; set; }

		public ILifeSpanHandler LifeSpanHandler { get; set; }

		public IFocusHandler FocusHandler { get; set; }

		public void Dispose()
		{
		}
	}
}
