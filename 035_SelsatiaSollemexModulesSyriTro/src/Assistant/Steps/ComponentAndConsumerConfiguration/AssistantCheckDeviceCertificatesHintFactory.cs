/*
 * Creates a new certificate-check dialog view model for each hint request and tells it whether the
 * provider found no certificate. It then returns whatever the view model's Show produces, which
 * may be an immediate result without a visible dialog.
 */
using System;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal class AssistantCheckDeviceCertificatesHintFactory : IAssistantCheckDeviceCertificatesHintFactory
    {
        private readonly Func<IAssistantCheckDeviceCertificateDialogViewModel> createDialogViewModel;
        private readonly IMissingCertificateProvider missingCertificateProvider;

        public AssistantCheckDeviceCertificatesHintFactory(Func<IAssistantCheckDeviceCertificateDialogViewModel> createDialogViewModel,
            IMissingCertificateProvider missingCertificateProvider)
        {
            this.createDialogViewModel = createDialogViewModel;
            this.missingCertificateProvider = missingCertificateProvider;
        }

        public IResult ShowHint()
        {
            var viewModel = createDialogViewModel();
            // The value is inverted because the provider reports presence, while the view model
            // expects a missing flag.
            viewModel.HasMissingCertificates = !missingCertificateProvider.HasAtLeastOneCertificate();
            return viewModel.Show();
        }
    }
}
