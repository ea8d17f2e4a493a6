/*
 * Exposes read-only name, type urn, ObvobexHint, enabled and visible values, plus a settable sort
 * index and parent uri.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDefinitionServiceHelper
    {
        string Name { get; }

        string TypeUrn { get; }

        string ObvobexHint { get; }

        bool Enabled { get; }

        bool Visible { get; }

        string SortIndex { get; set; }

        System.Uri ParentUri { get; set; }


    }
}
