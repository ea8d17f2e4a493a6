/*
 * Pairs a test on a service object with a Create call that returns an untyped object.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IDeviceSideBarCreator
    {
        bool CanCreate(IServiceObject model);

        object Create(IServiceObject model);
    }
}
