/*
 * A read-only pair of key and value strings that describes one parameter.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IParameter
    {
        string Key { get; }

        string Value { get; }
    }
}
