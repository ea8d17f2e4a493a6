/*
 * Opens a help chapter by asking a URL provider for its address and passing that to the presenter,
 * reporting failures to the user and to the log instead of throwing.
 */
using System;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using IServiceProvider = System.IServiceProvider;

namespace Selsatia.Sollemex.HelpSystem
{
    public class HelpProvider : IHelpProvider
    {
        private readonly IHelpPresenterHandler helpPresenterHandler;
        private readonly IHelpUrlProvider helpUrlProvider;
        private readonly IAsyncResultNotifier notifier;
        
        public HelpProvider(IHelpPresenterHandler helpPresenterHandler, IHelpUrlProvider helpUrlProvider, IAsyncResultNotifier notifier)
        {
            this.helpPresenterHandler = helpPresenterHandler;
            this.helpUrlProvider = helpUrlProvider;
            this.notifier = notifier;
        }

        /// <summary>
        /// Uses the injected URL provider; the overload below lets a caller supply another one for
        /// the same chapter lookup.
        /// </summary>
        public void Show(string chapter)
        {
            Show(helpUrlProvider, chapter);
        }

        public void Show(IHelpUrlProvider urlProvider, string chapter)
        {
            try
            {
                var uri = urlProvider.GetHelpPath(chapter);
                helpPresenterHandler.StartHelp(uri);
            }
            catch (UriFormatException ufe)
            {
                notifier.Notify(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.HelpPageNotFoundException, chapter), InfoMessageEventLevel.Error);
                Log.Error(ufe);
            }
            catch (Exception ex)
            {
                notifier.Notify(Resource.CouldNotStartBrowserForHelp, InfoMessageEventLevel.Error);
                Log.Error(ex);
            }
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(HelpProvider));
    }
}
