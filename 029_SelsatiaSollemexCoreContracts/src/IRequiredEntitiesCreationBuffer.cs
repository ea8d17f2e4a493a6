/*
 * Takes a key and a factory delegate and returns a service object of reference type TValue.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IRequiredEntitiesCreationBuffer
    {
        TValue CreateOrGetObject<TKey, TValue>(TKey key, System.Func<TValue> create) where TValue : class, IServiceObject;
    }
}
