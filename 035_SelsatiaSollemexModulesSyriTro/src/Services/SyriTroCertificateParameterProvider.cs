/*
 * Validates user input for a device certificate against the validity expression of a string
 * parameter keyed DeviceCertificate inside the host's DTController parameter set.
 * HasCertificateParameter and IsCertificateValid both go through GetDeviceCertificateParameter and
 * then GetDualTecControllerSet, so a missing host, parameter set or parameter gives null and then
 * false.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  public class SyriTroCertificateParameterProvider : ISyriTroCertificateParameterProvider
  {
    const string DualTecController = "DTController";
    const string DeviceCertificateKey = "DeviceCertificate";

    public bool HasCertificateParameter(IComponentModelBase component)
    {
      return GetDeviceCertificateParameter(component) is not null;
    }

    public bool IsCertificateValid(IComponentModelBase component, string input, out string errorMessage)
    {
      if (GetDeviceCertificateParameter(component) is IParameterStringModel certificateParameter)
      {
        var validityExpression = certificateParameter.ValidityExpression;

        // An empty pattern is rejected here; passed on to Regex, it would match any input.
        if (string.IsNullOrEmpty(validityExpression))
        {
          errorMessage = Resources.Resources.SyriTroCertificateProviderNoValidityExpressionOnParameter;
          return false;
        }

        // Input must not be null. Unless the expression is anchored, a match anywhere counts, so
        // "abc" accepts "xabcx".
        if (!Regex.IsMatch(input, validityExpression))
        {
          errorMessage = Resources.Resources.SyriTroCertificateProviderCertificateInvalid;
          return false;
        }

        // On success the out message is empty, never null.
        errorMessage = string.Empty;
        return true;
      }

      errorMessage = Resources.Resources.SyriTroCertificateProviderNoMatchingParameter;
      return false;
    }

    public IParameterModel GetDeviceCertificateParameter(IParameterSetsHostModel host)
    {
      var dualTecControllerParameterSet = GetDualTecControllerSet(host);
      if (dualTecControllerParameterSet is null)
      {
        return null;
      }

      // Key is compared ordinally and case-sensitively; a null key is skipped, and the first match
      // wins.
      return dualTecControllerParameterSet.OfType<IParameterStringModel>().FirstOrDefault(parameter => parameter.Key?.Equals(DeviceCertificateKey) ?? false);
    }

    IParameterSetModel GetDualTecControllerSet(IParameterSetsHostModel host)
    {
      if (host is null)
      {
        return null;
      }
      // A null ParameterSetsModel gives null.
      return host.ParameterSetsModel?[DualTecController];
    }
  }
}
