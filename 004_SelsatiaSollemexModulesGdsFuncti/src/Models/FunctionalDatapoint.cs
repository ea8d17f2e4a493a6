/*
 * Declares FunctionalDatapoint as an empty class with no fields, properties or methods.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Helper;

    using Properties;

    public class FunctionalDatapoint
    {
    }
}
