/*
 * Collects the outcome of a project export and reports it once through the async result notifier.
 * Callers register an exception, a warning or a user abort while the export runs, then call
 * Notify; each registration overwrites the level, so the last one wins.
 */
using System;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Project.Export
{
    internal class ProjectExportViewModelResultNotifier : IProjectExportViewModelResultNotifier
    {
        private readonly IAsyncResultNotifier resultNotifier;
        /// <summary>
        /// Starts at OK, so calling Notify with nothing registered reports the export-succeeded
        /// text.
        /// </summary>
        private InfoMessageEventLevel infoLevel = InfoMessageEventLevel.OK;

        public ProjectExportViewModelResultNotifier(IAsyncResultNotifier notifier)
        {
            resultNotifier = notifier;
        }

        public Exception Exception { get; private set; }
        public bool Aborted { get; set; }
        public string LocalizedMessage { get; private set; }

        public void Notify()
        {
            // An aborted export produces no message at all; because Aborted has a public setter,
            // clearing it after RegisterUserAbort would report the ABORT level with the empty
            // default text.
            if (Aborted)
            {
                return;
            }

            resultNotifier.Notify(GetMessage(), infoLevel);
        }

        public void RegisterException(Exception ex)
        {
            Exception = ex;
            infoLevel = InfoMessageEventLevel.ERROR;
        }

        public void RegisterUserAbort()
        {
            infoLevel = InfoMessageEventLevel.ABORT;
            Aborted = true;
        }

        public void RegisterWarning(string localizedWarningMessage)
        {
            infoLevel = InfoMessageEventLevel.WARN;
            LocalizedMessage = localizedWarningMessage;
        }

        private string GetMessage()
        {
            switch (infoLevel)
            {
                case InfoMessageEventLevel.OK:
                    return Selsatia.Sollemex.Resources.Resources.ProjectExportSucceededText;
                case InfoMessageEventLevel.WARN:
                    // This case is reached only after RegisterWarning, which stores this text at
                    // the same time.
                    return LocalizedMessage;
                case InfoMessageEventLevel.ERROR:
                    return Selsatia.Sollemex.Resources.Resources.ProjectExportFailedText;
                default:
                    return string.Empty;
            }
        }
    }
}
