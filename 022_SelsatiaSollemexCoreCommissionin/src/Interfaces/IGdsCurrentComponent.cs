/*
 * Parsed current component: its URN and its progress, both held as strings.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGdsCurrentComponent
    {
        string Urn { get; }
        string Progress { get; }
    }
}
