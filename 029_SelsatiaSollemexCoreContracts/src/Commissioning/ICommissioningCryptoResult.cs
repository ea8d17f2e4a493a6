/*
 * Result of a commissioning crypto call: an exception, if any, and the resulting stream.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    internal interface ICommissioningCryptoResult
    {
        System.Exception Exception { get; }
        MemoryStream GetResultStream();
    }
}
