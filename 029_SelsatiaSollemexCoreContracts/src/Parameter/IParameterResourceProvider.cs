using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// provides access to language resources of parameters by their id
    /// </summary>
    public interface IParameterResourceProvider
    {
        /// <summary>
        /// retruns true if the regarding resource does exist. It does not check the ui-level-permission. 
        /// </summary>
        bool ContainsResource<TParameter, TProperty>(string parameterId,
            Expression<Func<TParameter, TProperty>> property)
            where TParameter : class, IPackageParameterModelBase;

        /// <summary>
        /// retrieves parameter localization
        /// </summary>
        /// <param name="parameterId">parameter id</param>
        /// <param name="property">expression targeting the property to retrieve the parameter localization for</param>
        /// <typeparam name="TParameter">parameter type to be returned by id</typeparam>
        /// <typeparam name="TProperty">property type to be applied</typeparam>
        /// <returns>expression targeted related localization</returns>
        string GetResource<TParameter, TProperty>(string parameterId,
            Expression<Func<TParameter, TProperty>> property)
            where TParameter : class, IPackageParameterModelBase;
    }
}
