/*
 * Writes a commissioning snapshot guid into an Obvobex project stream. It returns nothing, so it
 * works on the stream that is passed in.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces.Services
{
    internal interface IObvobexProjectStreamPatcher
    {
        void AddCommissioningSnapshotGuid(string guid, Stream obvobexProjectStream);
    }
}
