/*
 * Resolves a help chapter to a URI through a URL provider and hands it to the presenter handler to
 * display. Show(chapter) uses the injected provider, while the two-argument overload accepts
 * another one. Errors never propagate. A malformed URI becomes a page-not-found notification
 * naming the chapter. Any other failure, such as the browser not starting, becomes a generic
 * notification. Both are logged.
 */
namespace Selsatia.Sollemex.HelpSystem
{
    using System;
    using System.Globalization;

    using Resources;

    using Universal.Infrastructure;
    using Universal.Interfaces.HelpSystem;

    using Universal.Logging;
    using log4net;

    public class HelpProvider : IHelpProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(HelpProvider));

        private readonly IHelpPresenterHandler helpPresenterHandler;

        private readonly IHelpUrlProvider helpUrlProvider;

        private readonly IAsyncResultNotifier notifier;

        public HelpProvider(IHelpPresenterHandler helpPresenterHandler, IHelpUrlProvider helpUrlProvider, IAsyncResultNotifier notifier)
        {
            this.helpPresenterHandler = helpPresenterHandler;
            this.helpUrlProvider = helpUrlProvider;
            this.notifier = notifier;
        }

        public void Show(string chapter)
        {
            this.Show(this.helpUrlProvider, chapter);
        }

        public void Show(IHelpUrlProvider urlProvider, string chapter)
        {
            try
            {
                Uri help = urlProvider.GetHelpPath(chapter);
                this.helpPresenterHandler.StartHelp(help);
            }
            catch (UriFormatException e)
            {
                // Only a UriFormatException reaches this branch, so the message can blame the
                // chapter rather than the browser.
                this.notifier.Notify(string.Format(CultureInfo.CurrentCulture, Resources.HelpPageNotFoundException, chapter), InfoMessageEventLevel.Error);
                Log.Error(e);
            }
            catch (Exception e)
            {
                this.notifier.Notify(Resources.CouldNotStartBrowserForHelp, InfoMessageEventLevel.Error);
                Log.Error(e);
            }
        }
    }
}
