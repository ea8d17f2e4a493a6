/*
 * Checks that a certificate given as raw bytes was issued directly by one root certificate, which
 * is looked up by serial number in the local machine root store. The root is loaded once when the
 * type is first used. If it is missing, every check returns false. A check fails if the bytes
 * cannot be read as a certificate or if the built chain is not exactly leaf plus that root.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Validation
{
    public class CertificateChainValidationService : ICertificateChainValidationService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CertificateChainValidationService));
        private const string SelsatiaRootCertificateSerialNumber = "0085A2928BE97848A5";
        /// <summary>
        /// Loaded once per process; a certificate installed later is not seen until restart.
        /// </summary>
        private static readonly X509Certificate2 RootCertificate = LoadRootCertificate();

        public virtual bool VerifyCertificateChain(byte[] certificateContent)
        {
            // Short-circuits in order: no root, unreadable bytes or a failed chain each return
            // false without running the later steps.
            return RootCertificate != null
                && TryCreateCertificate(certificateContent, out X509Certificate2 selsatiaCertificate)
                && VerifyCertificateChain(RootCertificate, selsatiaCertificate);
        }

        private static X509Certificate2 LoadRootCertificate()
        {
            using (X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadOnly);

                // The final argument true limits the search to certificates that are currently
                // valid, so an expired root yields null here.
                X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindBySerialNumber, SelsatiaRootCertificateSerialNumber, true);
                X509Certificate2 rootCert = certificates.Cast<X509Certificate2>().FirstOrDefault();
                if (rootCert != null)
                {
                    return rootCert;
                }
                else
                {
                    Log.Error("Error validating certificate chain. No root certificate found in cert store");
                    return null;
                }
            }
        }

        private bool TryCreateCertificate(byte[] certContent, out X509Certificate2 certificate)
        {
            try
            {
                // Throws for bytes that are not a readable certificate; the catch below turns that
                // into a false result.
                certificate = new X509Certificate2(certContent);
                return true;
            }
            catch (Exception e)
            {
                // No reason to return e -> e.g. X509Store does not have a proper message set
                Log.Error("Failed to create certificate.\n" + e.Message);
                certificate = null;
                return false;
            }
        }

        private bool VerifyCertificateChain(X509Certificate2 rootCertificate, X509Certificate2 derivedCertificate)
        {
            using (X509Chain certChain = new X509Chain())
            {
                // The root is supplied as an extra store so the chain can be built against it.
                var idx = certChain.ChainPolicy.ExtraStore.Add(rootCertificate);
                if (idx >= 0)
                {
                    // disable all CRL checks -> not desired for own certificates
                    certChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                    // Only the wrong-usage check is relaxed; any other chain error still makes
                    // Build return false.
                    certChain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreWrongUsage; // Key usage flag isn't set

                    // ExtraStore holds only the root, so the chain must have exactly two elements:
                    // the given certificate and one issuer.
                    if (certChain.Build(derivedCertificate) && certChain.ChainElements.Count == certChain.ChainPolicy.ExtraStore.Count + 1)
                    {
                        for (int i = 1; i < certChain.ChainElements.Count; i++)
                        {
                            // With two elements this compares the single issuer in the chain
                            // against the root's thumbprint.
                            if (certChain.ChainElements[i].Certificate.Thumbprint != certChain.ChainPolicy.ExtraStore[i-1].Thumbprint)
                            {
                                // Note: This implementation doesn't check the certificates order, only that the chain is not matching to a 'foreign' root
                                Log.Error("Error validating certificate chain. License is signed with the wrong certificate.");
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
            // Reached when Build fails or the chain length does not match.
            Log.Error("Error validating certificate chain. License is contains no valid certificate.");
            return false;
        }
    }
}
