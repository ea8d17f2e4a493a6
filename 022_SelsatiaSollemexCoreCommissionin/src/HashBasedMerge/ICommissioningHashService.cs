/*
 * Declares hash table creation for a project. It works either synchronously from the project's
 * entries or asynchronously from a project stream.
 */
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface ICommissioningHashService
    {
        IHashTableCreationResult CreateHashTable(IEntries projectArchive);

        Task<IHashTableCreationResult> CreateHashTable(Stream projectStream);
    }
}
