/*
 * Adds settable type, subtype and UI type enum values to an element that supports specific
 * eventing.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    public interface ITypedElementBase : ISupportSpecificEventing
    {
        TypedElementTypeEnum Type { get; set; }
        TypedElementSubTypeEnum SubType { get; set; }
        UiTypeEnum UiType { get; set; }
    }
}
