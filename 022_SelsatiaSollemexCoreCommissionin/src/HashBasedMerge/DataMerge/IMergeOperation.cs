/*
 * One merge step for the entity with key Id and a given action type. It executes asynchronously
 * and takes the user's overwrite-device flag.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IMergeOperation
    {
        ActionType ActionType { get; }

        IKey Id { get; }
       
        Task Execute(bool overwriteDevice);
    }
}
