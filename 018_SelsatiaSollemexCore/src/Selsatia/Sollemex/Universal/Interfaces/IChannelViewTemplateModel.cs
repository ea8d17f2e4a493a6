/*
 * Declares a read-only model of a channel view template, exposing Name and Urn strings.
 */
namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IChannelViewTemplateModel
    {
        string Name { get; }

        string Urn { get; }
    }
}
