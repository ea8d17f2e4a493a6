using System;
using System.Globalization;

using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Selsatia.Sollemex.Universal.Logging;

using log4net;

namespace Selsatia.Sollemex.HelpSystem {
    public class HelpProvider : IHelpProvider {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(HelpProvider));

        private readonly IHelpPresenterHandler helpPresenterHandler;
        private readonly IHelpUrlProvider helpUrlProvider;
        private readonly IAsyncResultNotifier notifier;


        public HelpProvider(IHelpPresenterHandler helpPresenterHandler, IHelpUrlProvider helpUrlProvider, IAsyncResultNotifier notifier) {
            this.helpPresenterHandler = helpPresenterHandler;
            this.helpUrlProvider = helpUrlProvider;
            this.notifier = notifier;
        }

        public void Show(string chapter) {
            // Uses the URL provider injected through the constructor.
            this.Show(helpUrlProvider, chapter);
        }

        /// <summary>
        /// Errors never propagate to the caller. They are logged and reported through the notifier:
        /// an invalid help path with its chapter, and any other failure, such as the browser not
        /// starting, with a generic message.
        /// </summary>
        public void Show(IHelpUrlProvider urlProvider, string chapter) {
            try {
                var uriPath = urlProvider.GetHelpPath(chapter);
                helpPresenterHandler.StartHelp(uriPath);
            } catch (UriFormatException exception) {
                notifier.Notify(
                    string.Format(CultureInfo.CurrentCulture, Resources.Resources.HelpPageNotFoundException, chapter),
                    InfoMessageEventLevel.Error);
                Log.Error(exception);
            } catch (Exception exception) {
                notifier.Notify(Resources.Resources.CouldNotStartBrowserForHelp, InfoMessageEventLevel.Error);
                Log.Error(exception);
            }
        }
    }
}
