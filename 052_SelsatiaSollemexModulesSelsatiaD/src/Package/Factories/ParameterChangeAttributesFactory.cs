/*
 * Converts raw parameter change attributes into package ones and drops any that are incomplete.
 * Each entry needs a dependency parameter list whose names are all non-blank, plus at least one
 * usable set attribute. A set attribute is usable when it has exactly one non-blank condition per
 * dependency parameter and carries a value, a unit, a numeric minimum or maximum, or a hint.
 * Rejected entries are logged at debug level, while rejected set attributes are dropped without a
 * log.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class ParameterChangeAttributesFactory : IParameterChangeAttributesFactory
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ParameterChangeAttributesFactory));

        /// <summary>
        /// Materializes the filtered sequence so callers get a fixed array rather than a lazy one
        /// that would rerun the conversion and its logging on each enumeration.
        /// </summary>
        public IEnumerable<IPackageParameterChangeAttributes> Create(params IRawParameterChangeAttributes[] parameterChangeAttributes)
        {
            return this.CreateChangeAttributeses(parameterChangeAttributes)?.ToArray() ?? 
                   (IEnumerable<IPackageParameterChangeAttributes>)System.Array.Empty<IPackageParameterChangeAttributes>();
        }

        private IEnumerable<IPackageParameterChangeAttributes> CreateChangeAttributeses(params IRawParameterChangeAttributes[] parameterChangeAttributes)
        {
            foreach (var rawChangeAttributes in parameterChangeAttributes)
            {
                var changeAttributes = CreateChangeAttributes(rawChangeAttributes);
                if (changeAttributes != null)
                {
                    yield return changeAttributes;
                }
            }
        }

        private IPackageParameterChangeAttributes CreateChangeAttributes(IRawParameterChangeAttributes rawParameterChangeAttributes)
        {
            var dependencyParameters = rawParameterChangeAttributes.DependencyParameter?.ToArray();
            // All returns true for an empty array, so an empty dependency list passes this check
            // and then accepts only set attributes with no conditions.
            if (dependencyParameters != null && dependencyParameters.All(parameter => !string.IsNullOrWhiteSpace(parameter)))
            {
                // The number of dependency parameters fixes how many conditions each set attribute
                // must have.
                int length = dependencyParameters.Length;
                var rawSetAttributes = rawParameterChangeAttributes.SetAttributes?.ToArray();
                if (rawSetAttributes != null)
                {
                    var setAttributes = this.CreateSetAttributes(length, rawSetAttributes)?.ToArray();
                    // An entry whose set attributes are all rejected is dropped as a whole and
                    // falls through to the log below.
                    if (setAttributes != null && setAttributes.Any())
                    {
                        return new PackageParameterChangeAttributes
                        {
                            DependencyParameter = dependencyParameters,
                            SetAttributes = setAttributes,
                        };
                    }
                }

                Log.Debug($"Failed to create 'ChangeAttributes' ({dependencyParameters}) because of missing set attributes.");
            }
            else
            {
                Log.Debug($"Failed to create 'ChangeAttributes' because of missing or empty 'DependencyParamreter'.");
            }

            return null;
        }

        /// <summary>
        /// Example: with two dependency parameters, a set attribute with conditions "on" and "off"
        /// plus a Unit passes. One with a single condition is skipped, and so is one with two
        /// conditions but only a non-numeric Min.
        /// </summary>
        private IEnumerable<IPackageParameterSetAttribute> CreateSetAttributes(int length, params IRawParameterSetAttribute[] rawSetAttributes)
        {
            foreach (var rawSetAttribute in rawSetAttributes)
            {
                var dependencyConditions = rawSetAttribute.DependencyConditions?.ToArray();
                if (dependencyConditions != null
                    && dependencyConditions.All(condition => !string.IsNullOrWhiteSpace(condition))
                    && dependencyConditions.Length == length)
                {
                    // Min and Max count here only when IsNumeric holds for them, yet they are
                    // copied into the result exactly as given.
                    if (rawSetAttribute.Value != null ||
                        rawSetAttribute.Unit != null ||
                        rawSetAttribute.Min.IsNumeric() ||
                        rawSetAttribute.Max.IsNumeric() ||
                        rawSetAttribute.ObvobexHint != null)
                    {
                        yield return new PackageParameterSetAttribute
                        {
                            DependencyConditions = dependencyConditions,
                            Value = rawSetAttribute.Value,
                            Unit = rawSetAttribute.Unit,
                            Min = rawSetAttribute.Min,
                            Max = rawSetAttribute.Max,
                            ObvobexHint = rawSetAttribute.ObvobexHint
                        };
                    }
                }
            }
        }
    }
}
