/*
 * Holds an error quotient and a default component estimation, with a Save operation.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IComponentEstimationSettings
    {
        double ErrorQuotient { get; set; }
        int DefaultComponentEstimation { get; set; }

        void Save();
    }
}
