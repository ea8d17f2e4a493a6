/*
 * Configures a view, optionally for a named context.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    public interface IViewConfiguration
    {
        void Configure(string context = "");
    }
}
