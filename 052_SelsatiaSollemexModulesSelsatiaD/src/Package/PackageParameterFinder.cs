using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    /// <summary>
    /// Looks up a package parameter by id among the host default parameters and the parameter sets
    /// of a host.
    /// </summary>
    public class PackageParameterFinder : IPackageParameterFinder
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PackageParameterFinder));
        /// <summary>
        /// Get the parameter for the given identifier (<paramref name="parameterId"/>).
        ///
        /// If the device uses parameter sets, then the <paramref name="parameterSetKey"/> has to be set accordingly when the user changes
        /// the parameter set parameters.
        /// </summary>
        /// <param name="parameterHost">The host containing the parameters of <paramref name="parameterId"/> .</param>
        /// <param name="parameterId">The id of the parameter.</param>
        /// <param name="parameterSetKey">The key of the parameter set. If you want to access host default parameters,
        /// or if you know that the device doesnt have parameter sets, then it does not need to be set.</param>
        /// <returns>Parameter matching the identifier or NULL.</returns>
        public IPackageParameterModelBase GetParameter(IPackageParameterHostBaseModel parameterHost, string parameterId, string parameterSetKey = null)
        {
            IPackageParameterModelBase returnValue;
            if (string.IsNullOrWhiteSpace(parameterSetKey))
            {
                // Without a set key the host defaults are searched first, then every set in turn,
                // returning the first match.
                returnValue = GetGenericParameter(parameterHost, parameterId) ?? GetSetsParameter(parameterHost, parameterId, parameterSetKey);
            }
            else
            {
                // With a set key the named set wins, then any set if no set has that key, then the
                // host defaults, so a key that matches no set still finds the parameter elsewhere.
                returnValue = GetSetsParameter(parameterHost, parameterId, parameterSetKey) ?? (HasParameterSet(parameterHost, parameterSetKey) ? null : GetSetsParameter(parameterHost, parameterId)) ?? GetGenericParameter(parameterHost, parameterId);
            }

            if (returnValue == null)
            {
                // Reached for both branches, so the message wording does not tell which search
                // failed.
                Log.Debug($"Can't find parameter '{parameterId}' with not given parameter set key for parameter sets host {this.GetHostIdentification(parameterHost)}.");
            }

            return returnValue;
        }

        private IPackageParameterModelBase GetGenericParameter(IPackageParameterHostBaseModel parameterHost, string parameterId)
        {
            // host default parameters
            if (parameterHost is IPackageParameterHostModel hostModel)
            {
                // Comparison is ordinal and case-sensitive; a null parameterId throws here.
                var returnValue = hostModel.Parameter.FirstOrDefault(parameter => parameterId.Equals(parameter.Id));
                if (returnValue != null)
                {
                    return returnValue;
                }

                Log.Debug($"Unable to find parameter '{parameterId}' in the generic parameters.");
            }

            return null;
        }

        /// <summary>
        /// Iterates over all parameter sets and look up if the specified parameter id exists.
        /// </summary>
        /// <param name="parameterHost">The host containing the parameters of <paramref name="parameterId"/> .</param>
        /// <param name="parameterId">The id of the parameter.</param>
        /// <param name="parameterSetKey">Optional, if specified, will return the parameter in the specific set only.</param>
        /// <returns>Parameter matching the identifier or NULL.</returns>
        private IPackageParameterModelBase GetSetsParameter(IPackageParameterHostBaseModel parameterHost, string parameterId, string parameterSetKey = null)
        {
            // Hosts without parameter sets always yield null, so callers fall through to the
            // generic lookup.
            if (parameterHost is IPackageParameterSetsHostModel hostModel)
            {
                if (!string.IsNullOrWhiteSpace(parameterSetKey))
                {
                    return this.GetSetParameter(hostModel, parameterId, parameterSetKey);
                }

                // Duplicate set keys are searched once; only the first set with a given key is
                // ever inspected.
                var setKeys = hostModel.ParameterSets?.ParameterSets?.Select(set => set.Key)
                    .Distinct()
                    .ToArray();

                if (setKeys != null)
                {
                    foreach (var setKey in setKeys)
                    {
                        // Per-set logging is switched off so a miss in one set does not log once
                        // for every set.
                        var returnValue = this.GetSetParameter(hostModel, parameterId, setKey, false);
                        if (returnValue != null)
                        {
                            return returnValue;
                        }
                    }

                    Log.Debug($"Can't find parameter '{parameterId}' in any set of host {this.GetHostIdentification(hostModel)}.");
                }
            }

            return null;
        }

        private IPackageParameterModelBase GetSetParameter(IPackageParameterSetsHostModel parameterSetsHostModel, string parameterId, string parameterSetKey, bool log = true)
        {
            // A null parameterSetKey throws here; callers pass only non-blank keys.
            var parameterSet = parameterSetsHostModel.ParameterSets?.ParameterSets?.FirstOrDefault(set => parameterSetKey.Equals(set.Key));
            if (parameterSet != null)
            {
                var returnValue = parameterSet.Parameters.FirstOrDefault(parameter => parameterId.Equals(parameter.Id));
                if (returnValue != null)
                {
                    return returnValue;
                }

                if (log)
                {
                    Log.Debug($"Can't find parameter '{parameterId}' in set '{parameterSetKey}' of host {this.GetHostIdentification(parameterSetsHostModel)}.");
                }
            }
            else if (log)
            {
                Log.Debug($"Can't find parameter set '{parameterSetKey}' in host {this.GetHostIdentification(parameterSetsHostModel)}.");
            }

            return null;
        }

        private bool HasParameterSet(IPackageParameterHostBaseModel parameterHost, string parameterSetKey)
            => parameterHost is IPackageParameterSetsHostModel hostModel
               && hostModel.ParameterSets?.ParameterSets?.Any(set => parameterSetKey.Equals(set.Key)) == true;

        private string GetHostIdentification(IPackageParameterHostBaseModel parameterHost)
            => parameterHost is IPackageModelBase packageModelBase ? $"'{packageModelBase.PackageId}/{packageModelBase.TypeUrn}/{packageModelBase.Name}'" : parameterHost.ToString();
    }
}
