/*
 * Lists route priority levels in rising order, with Low at zero, so comparing the values orders
 * routes.
 */
namespace Selsatia.Service.Configuration.Routing
{
    public enum Priority
    {
        Low,
        Medium,
        High
    }
}
