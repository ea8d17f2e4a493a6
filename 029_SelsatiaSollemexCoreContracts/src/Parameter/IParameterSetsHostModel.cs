using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// host that uses parameter sets object for hosting parameters
    /// </summary>
    public interface IParameterSetsHostModel : IParameterHostBaseModel
    {
        /// <summary>
        /// parameter-set-container
        /// </summary>
        IParameterSetsModel ParameterSetsModel { get; set; }

        /// <summary>
        /// returns the parameter model from the specific parameter set if existing -> else null
        /// </summary>
        /// <param name="parameterSetKey">parameter set key</param>
        /// <param name="parameterId">parameter id</param>
        /// <returns>parameter model</returns>
        IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId);
    }
}
