/*
 * Contract for an object that builds a notification as text.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public interface ICommissioningNotificationBuilder
    {
        string Build();
    }
}
