/*
 * Drives the scan dialog, which shows a local HTML page in an embedded Chromium browser.
 * RegisterElements must run after the view is built. It exposes ScanRequest to the page's
 * JavaScript under the name "ScanRequest", and it gives the request callbacks that close the
 * window and open developer tools. It also stores the close action that CloseCommand invokes, and
 * that action calls the page's dialogClosing() function.
 */
namespace Selsatia.Sollemex.Core.Ui.ScanCertificate
{
    using System;
    using System.IO;
    using System.Windows.Input;
    using CefSharp;
    using CefSharp.Wpf;
    using Contracts.ScanCertificate;
    using CustomControls;
    using Contracts.Localization;
    using ConfigurationServiceClient.Contracts;
    using Universal;

    public class ScanCertificateViewModel : IScanCertificateViewModel
    {
        private const string PluginPath = "ScanApp";
        private const string FileName = "ScanDevices.html";
        private static readonly string LocalScanHtmPath = Path.Combine(ApplicationPaths.Plugins, PluginPath, FileName);
        /// <summary>
        /// An absolute path becomes a URI string, for example a file URI for a drive path. A path
        /// that is not absolute is used unchanged.
        /// </summary>
        private static readonly string LocalScanHtmUrl = Uri.TryCreate(LocalScanHtmPath, UriKind.Absolute, out var uri) ? uri.ToString() : LocalScanHtmPath;

        private Action closeDialog;

        public ScanCertificateViewModel(IScanRequest scanRequest, IServiceObject deviceOrComponent, ISidebarLocalizationHelper sidebarLocalizationHelper)
        {
            this.ScanRequest = scanRequest;
            this.DialogTitle = sidebarLocalizationHelper.GetScanAppTitle(deviceOrComponent);
        }

        public string ScanHtmlPath => ScanCertificateViewModel.LocalScanHtmUrl;
       
        public string DialogTitle { get; }

        public IScanRequest ScanRequest { get; }

        /// <summary>
        /// Each read creates a new command. The command relies on closeDialog, which
        /// RegisterElements sets.
        /// </summary>
        public ICommand CloseCommand => new RelayCommand(this.CloseDialog);

        public void RegisterElements(object scanCertificateView)
        {
            if (scanCertificateView is ScanCertificateView scanView)
            {
                scanView.ScanPlugin.JavascriptObjectRepository.Register("ScanRequest", this.ScanRequest, true);

                // Dispatcher.Invoke closes the window on its own UI thread, whatever thread the
                // page's callback runs on.
                this.ScanRequest.RegisterCloseDialog(() => scanView.Dispatcher.Invoke(scanView.Close));

                var chromiumBrowser = scanView.ScanPlugin as ChromiumWebBrowser;
                if (chromiumBrowser != null)
                { 
                   this.ScanRequest.RegisterShowDevTools(() => chromiumBrowser.ShowDevTools());
                }
   
                // Closing asks the page to run dialogClosing() rather than closing the window
                // directly. The page can then close it through the registered close callback.
                this.closeDialog = () => scanView.ScanPlugin.ExecuteScriptAsync("dialogClosing()");
            }
        }

        private void CloseDialog(object obj)
        {
            this.closeDialog();
        }
    }
}
