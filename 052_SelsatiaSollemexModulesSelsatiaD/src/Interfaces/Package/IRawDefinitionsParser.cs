using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawDefinitionsParser : IRawParserBase<RawDefinitionsModel>
    {
    }
}
