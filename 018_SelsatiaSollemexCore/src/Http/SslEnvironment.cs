/*
 * Installs a process-wide HTTPS server certificate check and makes sure TLS 1.2 is enabled. On
 * Start, root certificates from two fixed issuer names are loaded from the local machine's Root
 * store. The callback accepts a certificate with no policy errors. It also accepts a name
 * mismatch, or a chain that fails only on time validity, when some chain element equals a loaded
 * certificate. Rejections are logged with their policy errors and chain statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Http
{
  public class SslEnvironment : ISslEnvironment, IStartable
  {
    private readonly IList<X509Certificate2> gipsServerCaRootCertificates = new List<X509Certificate2>();
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SslEnvironment));

    public void RegisterCallback()
    {
      LoadRootCertificates();
      // ServicePointManager's callback applies to every HttpWebRequest-based connection in the
      // process and replaces any earlier callback.
      ServicePointManager.ServerCertificateValidationCallback = this.ServerCertificateVerificationCallback;
      // Tls12 is OR'd in rather than assigned, so protocols that are already enabled stay enabled.
      // The second check confirms that the flag took effect.
      if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
      {
        Log.Debug((object) "TLS 1.2 not supported or active. We're trying to activate the TLS 1.2 support");
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
      }
      if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
        Log.Warn((object) "Failed to activate TLS 1.2 support. You may not be able to connect to any device.");
      else
        Log.Debug((object) "Successfully enabled TLS 1.2 support.");
    }

    /// <summary>
    /// Autofac calls Start for IStartable components when the container is built.
    /// </summary>
    public void Start() => this.RegisterCallback();

    private void LoadRootCertificates()
    {
      X509Store x509Store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
      x509Store.Open(OpenFlags.ReadOnly);
      // Certificates from both issuers go into the same list. If the list stays empty, only an
      // error is logged, and after that only certificates without policy errors pass.
      this.GetCertificateByIssuerName(x509Store, "Selsatia CA").ForEach<X509Certificate2>((Action<X509Certificate2>) (x => this.gipsServerCaRootCertificates.Add(x)));
      this.GetCertificateByIssuerName(x509Store, "ise CA").ForEach<X509Certificate2>((Action<X509Certificate2>) (x => this.gipsServerCaRootCertificates.Add(x)));
      if (this.gipsServerCaRootCertificates.Any<X509Certificate2>())
        return;
      SslEnvironment.Log.Error((object) "No Selsatia or ise certificate is installed on this computer.");
    }

    /// <summary>
    /// validOnly is false, so expired or otherwise invalid store certificates are included. ToList
    /// copies the matches into a list.
    /// </summary>
    private IEnumerable<X509Certificate2> GetCertificateByIssuerName(X509Store x509Store, string issuer) => x509Store.Certificates.Find(X509FindType.FindByIssuerName, (object) issuer, false).Cast<X509Certificate2>().ToList<X509Certificate2>();

    private bool ServerCertificateVerificationCallback(
      object sender,
      X509Certificate certificate,
      X509Chain chain,
      SslPolicyErrors sslPolicyErrors)
    {
      if (sslPolicyErrors == SslPolicyErrors.None || this.ValidateOutdatedCertificateWithWrongName(sender, certificate, chain, sslPolicyErrors))
        return true;
      StringBuilder stringBuilder = new StringBuilder();
      // Each chain status adds its flag and text to the logged message. An empty status array
      // yields "no chain status" instead.
      foreach (X509ChainStatus chainStatus in chain.ChainStatus)
        stringBuilder.Append((object) chainStatus.Status).Append(": ").Append(chainStatus.StatusInformation).Append(", ");
      string str = stringBuilder.Length > 0 ? stringBuilder.ToString(0, stringBuilder.Length - 3) : "no chain status";
      string certificateText = certificate?.ToString() ?? "server certificate not available";
      string message = $"Server certificate not valid (SslPolicyErrors={sslPolicyErrors}, ChainStatus={str}): {certificateText}";
      SslEnvironment.Log.Error((object) message);
      return false;
    }

    private bool ValidateOutdatedCertificateWithWrongName(
      object sender,
      X509Certificate certificate,
      X509Chain chain,
      SslPolicyErrors sslPolicyErrors)
    {
      // Acceptance needs both an error pattern limited to name or time problems and a chain that
      // passes through a loaded certificate.
      if (this.HasWrongNameOrInvalidTimeValidity(chain, sslPolicyErrors) && this.IsSupportedCertificate(chain))
        return true;
      // Everything from here on only logs. Any exception thrown while logging, for example from a
      // null certificate, is caught, so the callback still returns false.
      try
      {
        SslEnvironment.Log.Error((object) ("CA certificate validating server certificate does not match issuer of server certificate (Issuer of validating certificate: " + certificate.Issuer + ", issuer of server certificate: Selsatia."));
        HttpWebRequest httpWebRequest = sender as HttpWebRequest;
        if (httpWebRequest?.ServicePoint.Certificate != null)
          SslEnvironment.Log.Error((object) ("Server certificate subject to be validated: " + httpWebRequest.ServicePoint.Certificate.Subject));
      }
      catch (Exception ex)
      {
        SslEnvironment.Log.Error((object) ex);
      }
      return false;
    }

    /// <summary>
    /// Returns true when the errors are exactly a name mismatch. It also returns true when a
    /// certificate was presented with chain errors and every chain status is NotTimeValid or there
    /// are none, even alongside a name mismatch. Example: NameMismatch|ChainErrors with one
    /// NotTimeValid status gives true, while NameMismatch|NotAvailable gives false.
    /// </summary>
    private bool HasWrongNameOrInvalidTimeValidity(X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch || (sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == SslPolicyErrors.None && (sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) > SslPolicyErrors.None && (chain.ChainStatus.Length == 0 || ((IEnumerable<X509ChainStatus>) chain.ChainStatus).All<X509ChainStatus>((Func<X509ChainStatus, bool>) (cs => cs.Status == X509ChainStatusFlags.NotTimeValid)));

    private bool IsSupportedCertificate(X509Chain chain)
    {
      X509ChainElementEnumerator chainElementEnumerator = chain.ChainElements.GetEnumerator();
      while (chainElementEnumerator.MoveNext())
      {
        // X509Certificate.Equals compares issuer and serial number. So any chain element, the leaf
        // included, that matches a loaded certificate makes the chain supported.
        if (this.gipsServerCaRootCertificates.Any<X509Certificate2>((Func<X509Certificate2, bool>) (supportedCert => supportedCert.Equals((X509Certificate) chainElementEnumerator.Current.Certificate))))
          return true;
      }
      return false;
    }
  }
}
