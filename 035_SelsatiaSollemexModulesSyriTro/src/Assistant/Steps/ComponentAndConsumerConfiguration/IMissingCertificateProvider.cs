/*
 * Reports as a boolean whether at least one certificate is present.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IMissingCertificateProvider
    {
        bool HasAtLeastOneCertificate();
    }
}
