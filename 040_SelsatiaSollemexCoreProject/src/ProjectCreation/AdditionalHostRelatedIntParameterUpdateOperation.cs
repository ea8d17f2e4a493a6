namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;    
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
    using Selsatia.Sollemex.Universal.Types;    
    using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

    /// <summary>
    /// This <see langword="class"/> can be used to change parameters at devices and their children (for detailed information about supported <see cref="IParameterHost"/>, see <see cref="UpdateComponentParameter{TParent, THost}"/>.
    /// It can handle renaming for all parameters and creates new values based on the siblings of the changed entity if the identifier <see cref="AlternativeParameterIdentifier"/> occurs.
    /// </summary>
    public class AdditionalHostRelatedIntParameterUpdateOperation : IAdditionalParameterUpdateOperation
    {
        #region Constants and Fields

        /// <summary>
        /// Template parameter names that start with this marker request renumbering; the marker is
        /// stripped before the key is compared with parameters of sibling hosts.
        /// </summary>
        private const string AlternativeParameterIdentifier = "<Alt>";

        /// <summary>
        /// Tried in order until one accepts the host type. The two channel entries differ only in
        /// parent type, so a channel whose parent is not a component falls through to the
        /// sub-component entry.
        /// </summary>
        private static readonly Func<IGenericParameterHostModel, IGenericParameterModel, IRepository, string, bool>[] UpdateParameter =
            {
                (parameterHost, target, repository, key) => UpdateComponentParameter<ISubDeviceModel, IComponentModel>(parameterHost, target, repository, QualifiedName.Components, key, component => ((IComponentModel)parameterHost).TypeUrn.Equals(component.TypeUrn)),
                (parameterHost, target, repository, key) => UpdateComponentParameter<IComponentModel, ISubComponentModel>(parameterHost, target, repository, QualifiedName.GenericSubComponents, key, subComponent => ((ISubComponentModel)parameterHost).TypeUrn.Equals(subComponent.TypeUrn)),
                (parameterHost, target, repository, key) => repository.GetParent<IComponentModelBase>(parameterHost) is IComponentModel && UpdateComponentParameter<IComponentModel, IChannelModel>(parameterHost, target, repository, QualifiedName.Channels, key, channel => ((IChannelModel)parameterHost).TypeUrn.Equals(channel.TypeUrn)),
                (parameterHost, target, repository, key) => UpdateComponentParameter<ISubComponentModel, IChannelModel>(parameterHost, target, repository, QualifiedName.Channels, key, channel => ((IChannelModel)parameterHost).TypeUrn.Equals(channel.TypeUrn))
            };

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Checks if the changed parameter is marked with the identifier <see cref="AlternativeParameterIdentifier" /> and holds an integer value.
        /// </summary>
        /// <param name="parameterHost">
        /// Host of the changed parameter.
        /// </param>
        /// <param name="target">
        /// Changed parameter.
        /// </param>
        /// <param name="repository">
        /// Repository to use
        /// </param>
        /// <returns>
        /// Returns <see langword="true"/> if the parameter was renamed to contain the identifier <see cref="AlternativeParameterIdentifier" /> and its value is an integer, <see langword="false"/> otherwise.
        /// </returns>
        public bool CanUpdate(IGenericParameterHostModel parameterHost, IGenericParameterModel target, IParameter source, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {            
            // Only the template name carries the marker. The created parameter's value must parse
            // as an invariant-culture integer, otherwise no renumbering is attempted.
            return source.Name.StartsWith(AlternativeParameterIdentifier) && int.TryParse(target.ValueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var _);
        }

        /// <summary>
        /// This method is used to update parameters that might have changed due to changes done by users on other parameters.
        /// E.g. If one channel represents two inputs of a binary input device two datapoints maybe needed with different transceivers (and different transceivers might mean different HomeServer addresses).
        /// </summary>
        /// <param name="parameterHost">
        /// The parameter host the changed parameter belongs to.
        /// </param>
        /// <param name="target">
        /// The parameter that has been modified.
        /// </param>
        /// <param name="repository">
        /// The repository.
        /// </param>
        public void Update(IGenericParameterHostModel parameterHost, IGenericParameterModel target, IParameter source, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            if (CanUpdate(parameterHost, target, source, createdObjects, repository))
            {
                var cleanedSourceName = source.Name.Substring(AlternativeParameterIdentifier.Length);
                // Stops at the first function that matched the host type, so the same host is
                // never renumbered twice for one parameter.
                foreach (var updateFunc in UpdateParameter)
                {
                    if (updateFunc(parameterHost, target, repository, cleanedSourceName))
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region Methods

        private static bool UpdateComponentParameter<TParent, THost>(IGenericParameterHostModel parameterHost, IGenericParameterModel target, IRepository repository, QualifiedName parentChildRelation, string key, Predicate<THost> additionalHostIdentification)
            where TParent : class, IServiceObject
            where THost : class, IGenericParameterHostModel
        {
            // Returning false here only means the host type did not match. Once the type matches,
            // true is returned even when nothing needed renumbering.
            if (parameterHost is THost host)
            {
                var matchingHostsWithParameter = GetMatchingHostsWithParameter<TParent, THost>(repository, host, parentChildRelation, key, additionalHostIdentification);
                // These are the siblings whose value equals the changed parameter's value. Each of
                // them is renumbered, and the changed host keeps its value.
                var hostsWithItSelfAsParam = FilterHostsWithParameterByValue(matchingHostsWithParameter, target.ValueString);
                // Reaching this branch guarantees at least one sibling, so the used-value list is
                // never empty when GetFirstFreeValue calls Max.
                if (hostsWithItSelfAsParam.Any())
                {
                    // for each host, that also has a parameter with the identical value
                    // create next value based on the hosts with the same key and asign it to the host, also store in repo
                    var usedValues = GetUsedValues(matchingHostsWithParameter.Values).Distinct().ToList();
                    foreach (var hostParam in hostsWithItSelfAsParam)
                    {
                        var changedHost = hostParam.Key;
                        var changedParameter = hostParam.Value;
                        // Values taken in this loop are added to the used list, so two clashing
                        // siblings receive different numbers. Example: used {1,2} with two clashes
                        // gives 3, then 4.
                        var firstFreeValue = GetFirstFreeValue(usedValues);
                        usedValues.Add(firstFreeValue);
                        changedParameter.SetValue(firstFreeValue);
                        repository.Update(changedHost);
                    }
                }

                return true;
            }

            return false;
        }

        private static IDictionary<THost, IGenericParameterModel> FilterHostsWithParameterByValue<THost>(IDictionary<THost, IGenericParameterModel> hostsAndParameters, string parameterValueString) 
            where THost : class, IGenericParameterHostModel
        {            
            return hostsAndParameters.Where(hostParam => hostParam.Value.ValueString.Equals(parameterValueString))
                                     .ToDictionary(hostParam => hostParam.Key, hostParam => hostParam.Value);
        }

        private static IDictionary<THost, IGenericParameterModel> GetMatchingHostsWithParameter<TParent, THost>(IRepository repository, THost parameterHost, QualifiedName parentHostRelation, string parameterKey, Predicate<THost> additionalHostIdentification)
            where TParent : class, IServiceObject
            where THost : class, IGenericParameterHostModel
        {
            IDictionary<THost, IGenericParameterModel> targetHostsAndParam = new Dictionary<THost, IGenericParameterModel>();                                                         
            var deviceOfHost = repository.GetParent<TParent>(parameterHost);
            // The ToArray copy means the child collection is not enumerated while the siblings are
            // filtered.
            foreach (var host in repository.GetChildCollection<THost>(deviceOfHost, parentHostRelation).Where(additionalHostIdentification.Invoke).ToArray())
            {                
                // The host itself is excluded, so its own value is neither counted as used nor
                // overwritten.
                if (host.Equals(parameterHost))
                {
                    continue;
                }

                // SingleOrDefault throws if a sibling holds the key twice. Siblings without the
                // key are ignored.
                var parameter = host.Parameters.SingleOrDefault(param => param.Key.Equals(parameterKey));
                if (parameter != null)
                {
                    targetHostsAndParam.Add(host, parameter);
                }
            }

            return targetHostsAndParam;
        }

        private static IEnumerable<int> GetUsedValues(IEnumerable<IGenericParameterModel> parameters)
        {            
            foreach (var parameter in parameters)
            {
                // Sibling values that do not parse as integers are skipped rather than counted as
                // used.
                if (int.TryParse(parameter.ValueString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedValue))
                {
                    yield return parsedValue;
                }
            }
        }

        /// <summary>
        /// Returns the smallest positive gap below the maximum, else maximum plus one. Example:
        /// {1,3,4} gives 2, and {1,2} gives 3. The value 0 and negatives are never returned as
        /// gaps.
        /// </summary>
        private static int GetFirstFreeValue(IEnumerable<int> usedValues)
        {
            var values = usedValues.ToArray();
            // Max throws on an empty sequence, so callers must pass at least one value.
            var maxValue = values.Max();
            for (var i = 1; i < maxValue; i++)
            {
                if (!values.Contains(i))
                {
                    return i;
                }
            }

            return maxValue + 1;
        }

        #endregion
    }
}
