/*
 * Smallest unit of commissioning work: it reports progress and asynchronously executes to an
 * IResult.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IStep : IProgress
    {
        Task<IResult> Execute();
    }
}
