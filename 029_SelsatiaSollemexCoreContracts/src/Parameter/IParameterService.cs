using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// service for updating parameter and values between hosts where the parameter is adoptable =)
    /// </summary>
    public interface IParameterService
    {
        /// <summary>
        /// updates a parameter (adding if not existing) within parameters parent host. The parameter to update
        /// has already had his value changed.
        /// value itself is not transmitted as a second updated value was desirable in case of more post processing
        /// </summary>
        /// <param name="parent">host is parameter-to-add/update parent</param>
        /// <param name="model">parameter-to-add/update with value taken from instance itself</param>
        void UpdateAndSave(IParameterHostBaseModel parent, IParameterModel model);

        /// <summary>
        /// update parameter's value from another parameter (intended to use when saving, i.e. value-owning) 
        /// mostly used by GDS
        /// </summary>
        /// <param name="parent">parameters parent</param>
        /// <param name="parameter">parameter whos value and related value-derived settings to update</param>
        void Update(IParameterHostBaseModel parent, IParameterModel parameter,
            IRepository repository);

        /// <summary>
        /// verifies if the source parameter value is adoptable to the parent. <br/>
        /// here only the cross-(parameter-sets)-parent check is conducted. only if
        /// the parameter is going to be created within another parent host.
        /// </summary>
        bool VerifyUpdatability(IParameterHostBaseModel parent, IParameterModel parameter);

        /// <summary>
        /// collects all parent hosts whom share the same system type urn and the same parameter set key. 
        /// </summary>
        /// <param name="source">the source host, typically device models or device revision models from ruling repository or
        /// package prototypes, but can also be channels if their function was deleted for a while
        /// </param>
        /// <returns>ilist of parameter hosts to use for update/upsert operations. hosts are distinct, systemtypeurn paired only once
        /// with parametersetkey. </returns>
        IEnumerable<IParameterHostBaseModel> CollectParameterHosts(IParameterHostBaseModel source,
            ParameterAdoptionType adoptionType = ParameterAdoptionType.HostTypeUrnParameterId);

        /// <summary>
        /// update the parameter values for each given parameter host
        /// </summary>
        /// <returns>string representation of all modified function urns</returns>
        string UpdateParameterValue<THost, TParameter, TValue>(IEnumerable<THost> hosts, TParameter parameter, TValue value,
            ParameterAdoptionType adoptionType = ParameterAdoptionType.HostTypeUrnParameterId)
            where THost : class, IParameterHostBaseModel
            where TParameter : class, IParameterModel;

        /// <summary>
        /// retrieves the translations of package parameters if and only if
        /// the regarding package parameter set is permanent (dynamic = false).
        /// </summary>
        /// <param name="parameterId">parameterId to look for in the packages language files</param>
        /// <param name="property">interested property, i.e. name, description, help</param>
        /// <typeparam name="TParameter">the parameter type</typeparam>
        /// <typeparam name="TProperty">the property type</typeparam>
        /// <returns>string target resource, containing both the value and the language translation</returns>
        string GetPermanentParameterLocalization<TParameter, TProperty>(string parameterId,
            System.Linq.Expressions.Expression<System.Func<TParameter, TProperty>> property)
            where TParameter : class, IPackageParameterModelBase;
    }
}
