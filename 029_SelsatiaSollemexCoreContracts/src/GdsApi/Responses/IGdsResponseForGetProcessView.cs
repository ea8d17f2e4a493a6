/*
 * Process view response that splits its IGdsProcessViewEntry items into devices, channels and data
 * points.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System.Collections.Generic;

    public interface IGdsResponseForGetProcessView : IResponse, IGdsResponse
    {
        IEnumerable<IGdsProcessViewEntry> Devices { get; }

        IEnumerable<IGdsProcessViewEntry> Channels { get; }

        IEnumerable<IGdsProcessViewEntry> DataPoints { get; }
    }
}
