/*
 * Exposes the scan request and a close command, and takes the view as a plain object, so the
 * contract carries no view type.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.ScanCertificate
{
   public interface IScanCertificateViewModel
   {
      IScanRequest ScanRequest { get; }

      ICommand CloseCommand { get; }

      void RegisterElements(object scanCertificateView);
   }
}
