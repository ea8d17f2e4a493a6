/*
 * Forwards each IScanRequest call to a delegate and returns that delegate's result unchanged,
 * adding no logic of its own. Seven delegates come in through the constructor and stay fixed. The
 * close-dialog and dev-tools delegates are set later through the Register methods. Those two must
 * be registered before CloseDialog or ShowDevTools is called, because invoking a null delegate
 * field throws NullReferenceException.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;

namespace Selsatia.Sollemex.Core.ScanCertificate
{
    public class ScanRequest : IScanRequest
    {
        private readonly Func<string> initialize;
        private readonly Action<string> saveSession;
        private readonly Func<string, string> validateCertificate;
        private readonly Action<string> saveCertificate;
        private readonly Action deleteSession;
        private readonly Action<string> openLink;
        private readonly Action<string> openHelp;

        /// <summary>
        /// These two fields are not readonly because they are filled after construction by
        /// RegisterCloseDialog and RegisterShowDevTools.
        /// </summary>
        private Action closeDialog;
        private Action showDevelopmentTools;

        public ScanRequest(Func<string> initialize,
                           Action<string> saveSession,
                           Func<string, string> validateCertificate,
                           Action<string> saveCertificate,
                           Action deleteSession,
                           Action<string> openLink,
                           Action<string> openHelp)
        {
            this.initialize = initialize;
            this.saveSession = saveSession;
            this.validateCertificate = validateCertificate;
            this.saveCertificate = saveCertificate;
            this.deleteSession = deleteSession;
            this.openLink = openLink;
            this.openHelp = openHelp;
        }

        #region Implementation of IScanRequest

        public string GetInitalData()
        {
            return this.initialize();
        }

        public void SaveSessionData(string sessionJson)
        {
            this.saveSession(sessionJson);
        }

        /// <summary>
        /// Returns whatever string the validation delegate produces; this class does not interpret
        /// it.
        /// </summary>
        public string ValidateDeviceCertificate(string certificate)
        {
            return this.validateCertificate(certificate);
        }

        public void SetDeviceCertificate(string certificate)
        {
            this.saveCertificate(certificate);
        }

        public void ClearSession()
        {
            this.deleteSession();
        }

        public void CloseDialog()
        {
            this.closeDialog();
        }

        public void OpenLink(string url)
        {
            this.openLink(url);
        }

        public void ShowDevTools()
        {
            this.showDevelopmentTools();
        }

        public void OpenHelp(string chapter)
        {
            this.openHelp(chapter);
        }

        #endregion

        /// <summary>
        /// Overwrites any earlier registration, so only the last registered delegate is called.
        /// </summary>
        public void RegisterCloseDialog(Action closeDialogAction)
        {
            this.closeDialog = closeDialogAction;
        }

        /// <summary>
        /// Same replace-on-register rule as RegisterCloseDialog; ShowDevTools invokes whichever
        /// delegate was stored last.
        /// </summary>
        public void RegisterShowDevTools(Action showDevelopmentToolsAction)
        {
            this.showDevelopmentTools = showDevelopmentToolsAction;
        }
    }
}
