/*
 * An error reported as a numeric code with a text and a hint.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseError
    {
        int Code { get; }

        string Text { get; }

        string Hint { get; }
    }
}
