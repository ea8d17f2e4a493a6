/*
 * Configuration fields shared by the channel, data point and device variants; it extends only
 * IResponse, not IGdsResponse.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForGetConfiguration : IResponse
    {
        string Name { get; }

        int Id { get; }

        string Urn { get; }

        string Type { get; }

        bool Enabled { get; }

        bool Visible { get; }
    }
}
