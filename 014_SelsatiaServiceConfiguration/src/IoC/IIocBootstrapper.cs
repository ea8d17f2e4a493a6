/*
 * Exposes a single Initialize call for the IoC setup.
 */
namespace Selsatia.Service.Configuration.IoC
{
    public interface IIocBootstrapper
    {
        void Initialize();
    }
}
