using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// The dual-technology channel and style URNs of a connectable and the mappings that match it.
    /// </summary>
    public interface IDualTecChannelInformation
    {
        IChannelConnectorConnectable Connectable { get; }

        string DualTecChannelUrn { get; }

        string DualTecStyleUrn { get; }

        IPackageDualTecMapping[] Mappings { get; }
    }
}
