namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using System.Collections.Generic;

    /// <summary>
    /// Sets the values of types for old primary and secondary ports
    /// </summary>
    public interface IParameterAdaptionOperation
    {
        /// <summary>
        /// Adapt primary and secondary ports to types primary and secondary
        /// </summary>
        /// <param name="model">host of the parameter to be validated</param>
        /// <param name="parameters">parameters of whole project</param>
        /// <param name="repository">repository for getting end device container string</param>
        void Adapt(IGenericParameterHostModel model, IEnumerable<IParameter> parameters, IRepository repository);
    }
}
