/*
 * Internal contract with a single method that registers a callback.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    interface ISslEnvironment
    {
        void RegisterCallback();
    }
}
