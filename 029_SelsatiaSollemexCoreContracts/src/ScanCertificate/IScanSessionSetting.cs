/*
 * Holds scan session data as one string, which Update replaces.
 */
namespace Selsatia.Sollemex.Core.Contracts.ScanCertificate
{
   public interface IScanSessionSetting
   {
      string ScanSessionData { get; }
      void Update(string sessionData);
   }
}
