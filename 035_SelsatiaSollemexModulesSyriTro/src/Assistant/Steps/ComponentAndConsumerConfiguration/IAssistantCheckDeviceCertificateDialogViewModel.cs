/*
 * Dialog view model returning an IResult, with settable flags for missing certificates and for
 * skipping the check.
 */
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IAssistantCheckDeviceCertificateDialogViewModel : IDialogViewModel<IResult>
    {
        bool HasMissingCertificates { get; set; }
        bool SkipCheck { get; set; }
        IResult Show();
    }
}
