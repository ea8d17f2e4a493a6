using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// A generic (visualization) function: a parameter host with its own urn, channel type and icon.
    /// </summary>
    public interface IGenericFunctionModel : IParameterHostModel
    {
        string Urn { get; set; }

        string ChannelTypeUrn { get; set; }

        string FullName { get; set; }

        string DefaultIcon { get; }

        void SetDefaultIcon(string value);
    }
}
