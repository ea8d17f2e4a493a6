/*
 * Declares an asynchronous merge run that takes a flag for overwriting the device.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IDataMergeService
    {
        Task Execute(bool overwriteDevice);
    }
}
