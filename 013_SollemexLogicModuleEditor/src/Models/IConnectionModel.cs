/*
 * Describes a connection by two endpoints, From and To, each with an accompanying name string.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    public interface IConnectionModel
    {
        string From { get; set; }
        string FromName { get; set; }
        string To { get; set; }
        string ToName { get; set; }
    }
}
