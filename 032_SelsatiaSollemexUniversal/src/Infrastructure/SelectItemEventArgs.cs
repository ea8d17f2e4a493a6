/*
 * Payload type for SelectItemEvent; it adds no members to SelsatiaEventArgs.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class SelectItemEventArgs : SelsatiaEventArgs
    {
    }
}
