/*
 * Declares an asynchronous lookup of whether the entity with the given key is supported.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IWhiteListService
    {
        Task<bool> IsSupported(IKey key);
    }
}
