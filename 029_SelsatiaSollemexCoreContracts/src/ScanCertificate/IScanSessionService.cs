/*
 * Creates a scan request for one component or device passed as a service object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ScanCertificate
{
   public interface IScanSessionService
   {
      IScanRequest CreateSessionRequest(IServiceObject componentOrDevice);
   }
}
