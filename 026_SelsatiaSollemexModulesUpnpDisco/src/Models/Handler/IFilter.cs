/*
 * Generic yes-or-no test; the handler drops telegrams that fail it.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Handler 
{
    public interface IFilter<T>
    {
        bool Check(T value);
    }
}
