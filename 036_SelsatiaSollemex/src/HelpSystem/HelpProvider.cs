/*
 * Shows help by turning a chapter into a URI with an IHelpUrlProvider and opening that URI with
 * the link browser provider. Show never lets a failure escape. A malformed URI and any other
 * exception are each reported to the user through the notifier as an error and then logged.
 * CreateHelpBrowserRequest returns a request object that calls back into Show with the default URL
 * provider.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
// ReSharper disable LocalizableElement

namespace Selsatia.Sollemex.HelpSystem
{
    /// <summary>
    /// Provides a mechanism for showing Help based on the current context
    /// </summary>
    public class HelpProvider : IHelpProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(HelpProvider));
        private readonly ILinkBrowserProvider linkBrowserProvider;
        private readonly IHelpUrlProvider helpUrlProvider;
        private readonly Universal.Infrastructure.IAsyncResultNotifier notifier;

        public HelpProvider(ILinkBrowserProvider linkBrowserProvider, IHelpUrlProvider helpUrlProvider, Universal.Infrastructure.IAsyncResultNotifier notifier)
        {
            this.linkBrowserProvider = linkBrowserProvider;
            this.helpUrlProvider = helpUrlProvider;
            this.notifier = notifier;
        }

        public void Show(string chapter)
        {
            this.Show(this.helpUrlProvider, chapter);
        }

        /// <summary>
        /// Lets callers resolve the chapter with a different URL provider; the one-argument
        /// overload passes the provider injected in the constructor.
        /// </summary>
        public void Show(IHelpUrlProvider urlProvider, string chapter)
        {
            try
            {
                // Both resolving and opening happen inside the try, so an exception from either
                // one is caught below.
                var path = urlProvider.GetHelpPath(chapter);
                this.linkBrowserProvider.Open(path);
            }
            catch (UriFormatException exception)
            {
                // The chapter is formatted into the not-found message using the current culture.
                // The general catch below then shows a fixed browser-start message instead.
                this.notifier.Notify(string.Format(CultureInfo.CurrentCulture, Resources.Resources.HelpPageNotFoundException, chapter), Universal.Infrastructure.InfoMessageEventLevel.Error);
                Log.Error(exception);
            }
            catch (Exception exception)
            {
                this.notifier.Notify(Resources.Resources.CouldNotStartBrowserForHelp, Universal.Infrastructure.InfoMessageEventLevel.Error);
                Log.Error(exception);
            }
        }

        public IHelpBrowserRequest CreateHelpBrowserRequest() => new HelpBrowserRequest(this.Show);
    }
}
