/*
 * Wraps the Chromium browser control with fixed behaviour: no context menu, popups turned into
 * launches of local files, tabbing out of the page moving WPF focus onward, a background colour
 * driven by a brush, and mouse-wheel scrolling handed to the surrounding ScrollViewer. The three
 * handler objects are created once per browser in the constructor, and Chromium calls into them
 * itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CefSharp;
using CefSharp.Wpf;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary> ChromiumWebBrowser with changed default behavior </summary>
    public class SelsatiaWebBrowser : ChromiumWebBrowser
    {
        #region Inner Types

        #region ContextMenuHandler

        private class ShowNoMenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                // Emptying the model before it is shown leaves no entries, so right-clicking shows
                // nothing.
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
            {
            }

            public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                return false;
            }
        }

        #endregion

        #region LifeSpanHandler

        private class OpenPopupsInBrowserHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                return false;
            }

            public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName,
                WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings,
                ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                // A popup request is treated as a request to open a local file. A target that
                // fails the checks in GetLocalFilePath is logged instead, using the raw URL when
                // no path was derived.
                var path = GetLocalFilePath(frame, targetUrl);
                newBrowser = null;
                if (path != null && File.Exists(path))
                {
                    Process.Start(path);
                }
                else
                {
                    Log.Error("File not found " + (path ?? targetUrl));
                }
                // Returning true cancels the popup in every case, so no second browser window is
                // ever opened.
                return true;
            }

            private static string GetLocalFilePath(IFrame frame, string targetUrl)
            {
                Uri target;
                Uri opener;
                if (frame == null
                    || !Uri.TryCreate(frame.Url, UriKind.Absolute, out opener) || !opener.IsFile
                    || !Uri.TryCreate(targetUrl, UriKind.Absolute, out target) || !target.IsFile || target.IsUnc)
                {
                    return null;
                }

                return target.LocalPath;
            }
        }

        #endregion

        #region FocusHandler

        private class FixedTabHandler : IFocusHandler
        {
            private readonly DependencyObject browser;

            public FixedTabHandler(DependencyObject parent)
            {
                browser = parent;
            }

            public void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source)
            {
                return false;
            }

            public void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next)
            {
                // Runs when Chromium hands focus back after tabbing past the page. The move is
                // queued on the WPF dispatcher because the callback comes from Chromium, and focus
                // goes to the element after the browser.
                Dispatch.Action(() =>
                {
                    var uiElement = (UIElement)this.browser;
                    uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }, DispatcherPriority.Normal, true);
            }
        }

        #endregion

        #endregion

        #region DependencyProperty Definitions

        /// <summary> Background implement with dependency property </summary>
        public static readonly DependencyProperty BrowserBackgroundProperty = DependencyProperty.Register("BrowserBackground",
            typeof(SolidColorBrush), typeof(SelsatiaWebBrowser),
            new PropertyMetadata(OnBrowserBackgroundPropertyChanged));
        #endregion

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary> SelsatiaWebBrowser Constructor </summary>
        public SelsatiaWebBrowser()
        {
            FocusHandler = new FixedTabHandler(this);
            LifeSpanHandler = new OpenPopupsInBrowserHandler();
            MenuHandler = new ShowNoMenuHandler();
            // handledEventsToo is true, so this handler runs even when the browser has already
            // marked the wheel event handled.
            AddHandler(MouseWheelEvent, new MouseWheelEventHandler(BrowserOnMouseWheel), true);
        }

        /// <summary> Background implemented with dependency property </summary>
        public SolidColorBrush BrowserBackground
        {
            get { return (SolidColorBrush)GetValue(BrowserBackgroundProperty); }
            set { SetValue(BrowserBackgroundProperty, value); }
        }

        private static void OnBrowserBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = d as SelsatiaWebBrowser;
            // A null brush leaves Chromium's background as it was; otherwise the brush colour is
            // copied channel by channel, e.g. opaque white as A=255, R=255, G=255, B=255.
            if (browser != null && browser.BrowserBackground != null)
            {
                var color = browser.BrowserBackground.Color;
                browser.BrowserSettings.BackgroundColor = Cef.ColorSetARGB(color.A, color.R, color.G, color.B);
            }
        }

        private void BrowserOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled stops it from bubbling further, so only the ScrollViewer
            // found below scrolls.
            e.Handled = true;

            DependencyObject parent = VisualTreeHelper.GetParent(this);
            // Walks up the visual tree to the nearest ScrollViewer ancestor; if there is none, the
            // wheel does nothing.
            while (parent != null && !(parent is ScrollViewer))
                parent = VisualTreeHelper.GetParent(parent);

            var scrollViewer = parent as ScrollViewer;
            // One wheel notch of Delta 120 changes the offset by 40 pixels, upward for positive
            // deltas and downward for negative ones.
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3.0);
        }
    }
}
