/*
 * Turns a raw parameter set into a package parameter set model, and merges later raw sets into an
 * existing model. Before a raw parameter is handed to the parameter factory, each set-level
 * property whose name and type match a parameter property is copied down into that parameter when
 * the parameter's own value is null. The property lists used for that matching are read by
 * reflection once and cached in static fields. Update only touches a model whose key equals the
 * raw set's key; it updates parameters that match by Id and adds the rest.
 */
using System;
using System.Linq;
using System.Reflection;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// The creator delegate receives the raw set's key and must return the empty model that
    /// parameters are added to.
    /// </summary>
    public class ParameterSetFactory(IParameterFactory parameterFactory, Func<string, IPackageParameterSetModel> packageParameterSetModelCreator)
        : IParameterSetFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterSetFactory));

        /// <summary>
        /// Filled once per type load; the public instance properties of the raw set type are
        /// compared by name and type with those of the raw parameter base type.
        /// </summary>
        private static readonly PropertyInfo[] ParameterSetGetter =
            typeof(Models.RawModels.RawParameterSet).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);

        private static readonly PropertyInfo[] ParameterGetter =
            typeof(Models.RawModels.RawParameterModelBase).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);

        private static readonly PropertyInfo[] ParameterSetter =
            typeof(Models.RawModels.RawParameterModelBase).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty);

        /// <summary>
        /// Parameters are added in the raw set's order, each passing through the default
        /// inheritance in AddParameter.
        /// </summary>
        public IPackageParameterSetModel Create(IRawParameterSet parameterSet)
        {
            var packageParameterSetModel = packageParameterSetModelCreator.Invoke(parameterSet.Key);
            foreach (var parameter in parameterSet.Parameters)
            {
                AddParameter(packageParameterSetModel, parameter, parameterSet);
            }

            return packageParameterSetModel;
        }

        public void Update(IPackageParameterSetModel updateModel, IRawParameterSet rawModel)
        {
            // A key mismatch changes nothing and reports nothing.
            if (updateModel.Key != rawModel.Key)
            {
                return;
            }

            foreach (var rawParameter in rawModel.Parameters)
            {
                // Only the first parameter with an equal Id is updated.
                var parameterModel = updateModel.Parameters.FirstOrDefault(parameter => parameter.Id.Equals(rawParameter.Id));
                if (parameterModel != null)
                {
                    // update an existing parameter
                    parameterFactory.Update(parameterModel, rawParameter);
                }
                else
                {
                    // add a not existing parameter
                    AddParameter(updateModel, rawParameter, rawModel);
                }
            }
        }

        private void AddParameter(IPackageParameterSetModel packageParameterSet, IRawParameterModelBase parameter, IRawParameterSet parameterSet)
        {
            // Defaults must be copied before Create so the created model already sees inherited
            // values; this writes into the raw parameter itself.
            UpdateDefaultsFromRawParameterSet(parameterSet, parameter);
            
            var parameterModel = parameterFactory.Create(parameter);
            // A null result from the parameter factory adds nothing to the set.
            if (parameterModel != null)
            {
                packageParameterSet.TryAddParameter(parameterModel);
            }
        }

        private void UpdateDefaultsFromRawParameterSet(IRawParameterSet rawParameterSet, IRawParameterModelBase rawParameter)
        {
            if (rawParameterSet == null || rawParameter == null)
            {
                return;
            }

            foreach (var parameterSetGetter in ParameterSetGetter)
            {
                var parameterGetter = ParameterGetter.FirstOrDefault(getter => PropertiesAreMatching(parameterSetGetter, getter));
                if (parameterGetter == null)
                {
                    // property is not set in the parameter - skip adding default
                    continue;
                }

                // A non-nullable value-type property boxes to a non-null value, so only reference
                // or Nullable properties that are unset inherit the set's value.
                var parameterGetterValue = parameterGetter.GetMethod.Invoke(rawParameter, null);
                if (parameterGetterValue != null)
                {
                    // property in parameter is set - skip adding default
                    continue;
                }
                
                var parameterSetter = ParameterSetter.FirstOrDefault(setter => PropertiesAreMatching(parameterSetGetter, setter));
                if (parameterSetter == null)
                {
                    continue;
                }
                
                var parameterSetGetterValue = parameterSetGetter.GetMethod.Invoke(rawParameterSet, null);
                // Example: if the set and the parameter both have a string property named X, and
                // the parameter's X is null while the set's X is "a", the parameter's X becomes
                // "a".
                parameterSetter.SetMethod.Invoke(rawParameter, [parameterSetGetterValue]);
            }
        }

        private bool PropertiesAreMatching(PropertyInfo parameterSetPropertyType, PropertyInfo parameterPropertyType)
        {
            // Name comparison is ordinal and case-sensitive, and types must be identical, so int
            // and int? never match.
            return parameterPropertyType.Name.Equals(parameterSetPropertyType.Name) && parameterPropertyType.PropertyType == parameterSetPropertyType.PropertyType;
        }
    }
}
