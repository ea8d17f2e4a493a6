/*
 * Links a certificate scan dialog to its host: it supplies initial data, stores or clears session
 * data and receives a device certificate. It also takes callbacks for closing the dialog and
 * showing developer tools, next to link and help requests.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.ScanCertificate
{
   public interface IScanRequest
   {
      string GetInitalData();
      void SaveSessionData(string sessionJson);
      void SetDeviceCertificate(string certificate);
      void ClearSession();
      void CloseDialog();
      void ShowDevTools();
      void RegisterCloseDialog(Action closeDialogAction);
      void RegisterShowDevTools(Action showDevelopmentToolsAction);
      void OpenLink(string url);
      void OpenHelp(string chapter);
   }
}
