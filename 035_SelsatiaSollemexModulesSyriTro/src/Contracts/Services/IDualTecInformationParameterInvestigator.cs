using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Gives access to the channel and style URN string parameters of the DTController set.
    /// </summary>
    public interface IDualTecInformationParameterInvestigator
    {
        IParameterStringModel GetChannelUrn(IParameterHostBaseModel hostModel);
        IParameterStringModel GetStyleUrn(IParameterHostBaseModel hostModel);
    }
}
