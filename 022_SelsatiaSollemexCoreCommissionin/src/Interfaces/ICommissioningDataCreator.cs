/*
 * Asynchronously turns a GenerationResult into a Stream holding the exported commissioning data.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.IO;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningDataCreator
    {
        Task<Stream> ExportAsync(GenerationResult result);
    }
}
