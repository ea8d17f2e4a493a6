using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// The device certificate parameter of a component and the check of a scanned certificate
    /// against it (implemented by the SyriTro module's SyriTroCertificateParameterProvider).
    /// </summary>
    public interface ISyriTroCertificateParameterProvider
    {
        bool HasCertificateParameter(IComponentModelBase component);

        bool IsCertificateValid(IComponentModelBase component, string input, out string errorMessage);

        IParameterModel GetDeviceCertificateParameter(IParameterSetsHostModel host);
    }
}
