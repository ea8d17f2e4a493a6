/*
 * Raw string parameter with a default, a validity expression, and an optional encoding and byte
 * length.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterStringModel : IRawParameterModelBase
    {
        string DefaultValue { get; }

        string ValidityExpression { get; }

        EncodingTypeEnum? Encoding { get; }

        int? ByteLength { get; }
    }
}
