/*
 * Root response contract, exposing only whether the response carries an error.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IResponse
    {
        bool HasError { get;  }
    }
}
