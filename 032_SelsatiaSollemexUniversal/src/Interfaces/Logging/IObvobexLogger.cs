/*
 * A logging contract with a single member, which records an error message.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Logging
{
    public interface IObvobexLogger
    {
        void Error(string message);
    }
}
