/*
 * Read-only name and urn of a channel template model.
 */
namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IChannelViewTemplateModel
    {
        string Name { get; }

        string Urn { get; }
    }
}
