/*
 * Describes a rule that also exposes the address string it holds.
 */
namespace Selsatia.Service.Configuration.Routing.Rules
{
    public interface IAddressRule : IRule
    {
        string Address { get; }
    }
}
