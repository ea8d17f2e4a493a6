/*
 * Splits dependency references of the form set key, colon, parameter id into their two parts, and
 * compares a key and id against a full identifier. A reference without a colon borrows its set key
 * from the host model's type or from a given generic set name. All public overloads end in the
 * shared private helpers.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterDependencyEvaluator : IParameterDependencyEvaluator
    {
        private const char ParameterSetSeparator = ':';


        /// <summary>
        /// No host or generic set is passed, so a reference without a colon gets an empty key and
        /// the call returns false.
        /// </summary>
        public bool TryGetDependencyIdentifiers(IPackageParameterDependency dependency, out string parameterSetKey, out string parameterId)
        {
            return TryGetParameterIdAndSetKey(dependency.Parameter, out parameterSetKey, out parameterId);
        }

        /// <summary>
        /// An unprefixed reference takes the set name that GenericParameterSetNames gives for the
        /// host's runtime type.
        /// </summary>
        public bool TryGetDependencyIdentifiers(string dependencyParameter, out string parameterSetKey, out string parameterId,
            IParameterHostBaseModel parameterHost)
        {
            return TryGetParameterIdAndSetKey(dependencyParameter, out parameterSetKey, out parameterId, parameterHost);
        }

        public bool TryGetDependencyIdentifiers(IPackageParameterDependency dependency, out string parameterSetKey, out string parameterId, string genericParameterSet)
        {
            return TryGetParameterIdAndSetKey(dependency.Parameter, out parameterSetKey, out parameterId, null, genericParameterSet);
        }
        
        /// <summary>
        /// Matches either the bare id or key:id. With key "Motor" and id "Speed", both "Speed" and
        /// "Motor:Speed" give true.
        /// </summary>
        public bool CompareSetKeyAndIdWithIdentifier(string parameterSetKey, string parameterId, string fullParameterIdentifier)
        {
            return fullParameterIdentifier.Equals(parameterId) || 
                fullParameterIdentifier.Equals($"{parameterSetKey}{ParameterSetSeparator}{parameterId}"
                );
        }

        #region static utils

        private static bool TryGetParameterIdAndSetKey(string dependencyParameter, out string parameterSetKey, out string parameterId, IParameterHostBaseModel parameterHost = null, string genericParamterSet = null)
        {
            // Example: "Motor:Speed" gives key "Motor" and id "Speed", and "A:B:C" gives key "A"
            // and id "B:C". For "Speed" with generic set "Gen", the prefix "Gen:" is absent, so
            // the id stays "Speed".
            parameterId = TryGetParameterSet(dependencyParameter, out parameterSetKey, parameterHost, genericParamterSet)
                ? dependencyParameter.Substring(GetParameterPosition(dependencyParameter, parameterSetKey))
                : dependencyParameter;
            // Fails when either the key or the id is empty, as for "Motor:".
            return !string.IsNullOrEmpty(parameterSetKey) && parameterSetKey.Length > 0 && parameterId.Length > 0;
        }

        private static string[] GetDependencyParameterParts(string dependencyParameter)
        {
            return (dependencyParameter?.Split(ParameterSetSeparator).ToArray()) ?? [];
        }

        private static bool TryGetParameterSet(string parameterId, out string parameterSetKey, IParameterHostBaseModel? parameterHost = null, string? genericParameterSet = null)
        {
            var dependencyParameterParts = GetDependencyParameterParts(parameterId);
            // Fewer than two parts means there is no colon, so the key comes from the host or else
            // from the generic set name. The host wins when both are given.
            parameterSetKey = (dependencyParameterParts == null || dependencyParameterParts.Length < 2)
                ? (parameterHost == null) ? (genericParameterSet ?? string.Empty)
                    : GenericParameterSetNames.GetParameterSetName(parameterHost.GetType())
                : dependencyParameterParts.FirstOrDefault();
            return !string.IsNullOrEmpty(parameterSetKey);
        }

        private static int GetParameterPosition(string parameter, string? parameterSet = null)
        {
            var parameterSetWithSeparator = !string.IsNullOrEmpty(parameterSet) ? $"{parameterSet}{ParameterSetSeparator}" : null;
            return parameterSetWithSeparator != null && parameter.StartsWith(parameterSetWithSeparator) 
                ? parameterSetWithSeparator.Length : 0;
        }
        #endregion static utils

    }
}
