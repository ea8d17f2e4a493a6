/*
 * Turns parameter XML elements into typed parameter models and back. UpdateParameters walks an XML
 * list, parses each element through ParseSingleParameter, and either appends the result to an
 * existing list or copies its value onto the entry with the same Id. On the way out,
 * EvaluateUnusedParameters pairs each model with an unused flag computed from its dependency
 * regexes. Serialize turns each pair into an element, and a true flag adds the "Unused" prefix to
 * the name. ParseSingleParameter strips that prefix again, so a key survives the round trip. The
 * only shared state is the parameter set name given to the constructor, which is stamped on every
 * serialized element.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using EnUsLogManager = Selsatia.Sollemex.Universal.Logging.EnUsLogManager;

namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Modules.Visualization.Models.Functions.Parameter;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using log4net;

    /// <summary>
    /// Parses <see cref="IParameterModel"/> from a given xml element.
    /// </summary>
    public class ParameterModelParser : IParameterModelParser
    {
        #region Static Fields

        /// <summary>
        /// The log
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Prefix of unused parameters xml tag
        /// </summary>
        private const string UnusedPrefix = "Unused";

        #endregion

        #region Private Fields

        /// <summary>
        /// The parameter set
        /// </summary>
        private readonly string parameterSet;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterModelParser"/> class.
        /// </summary>
        /// <param name="parameterSet">The parameter set.</param>
        public ParameterModelParser(string parameterSet)
        {
            // Only serialization uses this value; it is written as the ParameterSet attribute on
            // each element, and parsing never reads it back.
            this.parameterSet = parameterSet;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Parses a single <see cref="IParameterModel"/> from a given xml element.
        /// </summary>
        /// <param name="parameterXml">The parameter XML.</param>
        /// <returns>
        /// A <see cref="IParameterModel" /> based on the content of the given xml element.
        /// </returns>
        public IParameterModel ParseSingleParameter(XElement parameterXml)
        {
            // Any failure below, such as a missing required attribute or unparsable text, is
            // caught, so a bad element yields null instead of stopping the whole list.
            try
            {
                // The explicit string conversion returns null when the attribute is missing. A
                // switch on a null string matches no case, so such an element becomes a string
                // parameter.
                var type = (string)parameterXml.Attribute(ParameterXmlNames.Type);
                // The prefix check is case-sensitive. For example, "UnusedGain" gives the key
                // "Gain", while "Gain" stays as it is. Any name that merely starts with "Unused"
                // is shortened the same way.
                var key = parameterXml.Name.LocalName.StartsWith(
                    UnusedPrefix,
                    StringComparison.InvariantCulture) ? parameterXml.Name.LocalName.Substring(UnusedPrefix.Length) : parameterXml.Name.LocalName;
                // XElement.Value joins the text of all descendant nodes, so for a leaf element it
                // is just its inner text. It is an empty string, not null, when there is no text.
                var value = parameterXml.Value;

                // Build node attribute values
                var label = (string)parameterXml.Attribute(ParameterXmlNames.Label);
                // The explicit int conversion throws when the attribute is absent, so index is
                // required for every type. A missing index ends in the catch block and null.
                var index = (int)parameterXml.Attribute(ParameterXmlNames.Index);
                var id = (string)parameterXml.Attribute(ParameterXmlNames.Id);
                var dependencyParameter = (string)parameterXml.Attribute(ParameterXmlNames.DependencyParameter);
                var dependencyConditions = (string)parameterXml.Attribute(ParameterXmlNames.DependencyConditions);

                // Empty entries are dropped, so "A;;B;" gives ["A", "B"]. A null or
                // whitespace-only attribute gives an empty array and therefore no dependencies.
                var dependencyParameterArray = !string.IsNullOrWhiteSpace(dependencyParameter)
                    ? dependencyParameter.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    : new string[] { };

                // Conditions are split on ';' the same way as the dependency parameters. A
                // condition pattern therefore cannot contain a ';' itself without being cut into
                // two conditions.
                var dependencyConditionsArray = !string.IsNullOrWhiteSpace(dependencyConditions)
                    ? dependencyConditions.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    : new string[] { };

                // The default value stays null when the attribute is missing. CreateAttributes
                // writes a null default as an empty string, so it is read back as "" after a round
                // trip.
                var defaultValue = (string)parameterXml.Attribute(ParameterXmlNames.DefaultValue);

                switch (type)
                {
                    // bool.Parse accepts "True" or "false" in any letter case, with surrounding
                    // whitespace. Anything else, including empty text, throws and the method
                    // returns null.
                    case "bool":
                        return new ParameterBoolModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = bool.Parse(value),
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue
                        };
                    case "float":
                        // The value is not set in the initializer. It is handed as the raw string
                        // to the model's own SetValue after the range attributes are in place. The
                        // decimalDigits int cast makes that attribute mandatory for floats, while
                        // unit may be missing.
                        var floatParameter = new ParameterFloatModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue,
                            Min = ((string)parameterXml.Attribute(ParameterXmlNames.Min)).ConvertToDouble(CultureInfo.InvariantCulture),
                            Max = ((string)parameterXml.Attribute(ParameterXmlNames.Max)).ConvertToDouble(CultureInfo.InvariantCulture),
                            Resolution = ((string)parameterXml.Attribute(ParameterXmlNames.Resolution)).ConvertToDouble(CultureInfo.InvariantCulture),
                            Unit = (string)parameterXml.Attribute(ParameterXmlNames.Unit),
                            DecimalDigits = (int)parameterXml.Attribute(ParameterXmlNames.DecimalDigits),
                        };

                        // Set correct value
                        floatParameter.SetValue(value);
                        return floatParameter;
                    // int.Parse reads the element text with the current culture. Min, max and
                    // resolution come from required attributes through XAttribute's conversion. A
                    // missing one throws and the method returns null.
                    case "integer":
                        return new ParameterIntModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = int.Parse(value),
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue,
                            Min = (int)parameterXml.Attribute(ParameterXmlNames.Min),
                            Max = (int)parameterXml.Attribute(ParameterXmlNames.Max),
                            Resolution = (int)parameterXml.Attribute(ParameterXmlNames.Resolution),
                            Unit = (string)parameterXml.Attribute(ParameterXmlNames.Unit)
                        };
                    // uint.Parse rejects negative text such as "-1" with an OverflowException,
                    // which leads to null. Min, max and resolution are required here just as for
                    // integers.
                    case "unsigned":
                        return new ParameterUIntModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = uint.Parse(value),
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue,
                            Min = (uint)parameterXml.Attribute(ParameterXmlNames.Min),
                            Max = (uint)parameterXml.Attribute(ParameterXmlNames.Max),
                            Resolution = (uint)parameterXml.Attribute(ParameterXmlNames.Resolution),
                            Unit = (string)parameterXml.Attribute(ParameterXmlNames.Unit)
                        };
                    // The values attribute is split without removing empty entries, so "a;b;"
                    // gives ["a", "b", ""]. A missing values attribute makes the Split call throw,
                    // and the method returns null. The value is not checked against the list.
                    case "enum":
                        return new ParameterEnumModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = value,
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue,
                            Values = ((string)parameterXml.Attribute(ParameterXmlNames.Values)).Split(';')
                        };

                    // Only the first character of the text is kept: "abc" gives 'a'. Empty text
                    // gives the default char '\0' instead of throwing.
                    case "char":
                        return new ParameterCharModel
                        {
                            Id = id,
                            DefaultValue = defaultValue,
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            Index = index,
                            Key = key,
                            Value = value.FirstOrDefault(),
                            Label = label
                        };

                    // The value is taken from the element text, like the other types. The values
                    // attribute is mandatory as for enums, and the bool cast makes showDerived
                    // mandatory too.
                    case "channel":
                        return new ParameterChannelModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = value,
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue,
                            Values = ((string)parameterXml.Attribute(ParameterXmlNames.Values)).Split(';'),
                            ShowDerived = (bool)parameterXml.Attribute(ParameterXmlNames.ShowDerived),
                        };

                    // Type names are compared case-sensitively. "Bool", an unknown name or a
                    // missing type attribute all produce a string parameter that holds the raw
                    // text.
                    default:
                        return new ParameterStringModel
                        {
                            Id = id,
                            Key = key,
                            Label = label,
                            Index = index,
                            Value = value,
                            Dependencies = ReceiveDependencies(dependencyParameterArray, dependencyConditionsArray),
                            DefaultValue = defaultValue
                        };
                }
            }
            catch (Exception)
            {
                // Only the element's XML is logged; the caught exception and its message are not.
                Log.Error(string.Format("unable to parse parameter xml: {0}", parameterXml));

                // Null is the failure signal, and UpdateParameters filters it out.
                return null;
            }
        }

        /// <summary>
        /// Serializes the given parameter models to xml.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// The serialized xml as <see cref="IEnumerable{XElement}" />.
        /// </returns>
        public IEnumerable<XElement> Serialize(IEnumerable<Tuple<IParameterModel, bool>> parameters)
        {
            // This is a lazy iterator, so no element is built until the caller enumerates the
            // result. Each tuple holds the model and its unused flag, as produced by
            // EvaluateUnusedParameters.
            foreach (var param in parameters)
            {
                // Item2 decides the element name. True prefixes "Unused" to the key; false writes
                // the key as it is.
                var parameter = this.SerializeSingleParameter(param.Item1, param.Item2);

                if (parameter != null)
                {
                    yield return parameter;
                }
            }
        }

        /// <summary>
        /// Evaluates which parameters are currently ok and which are disturbing.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// Enumeration of tuples.
        /// </returns>
        public IEnumerable<Tuple<IParameterModel, bool>> EvaluateUnusedParameters(IParameterModelBaseList parameters)
        {
            // One tuple is added per parameter; with several dependencies their unused results
            // are combined into a single flag.
            IList<Tuple<IParameterModel, bool>> unusedList = new List<Tuple<IParameterModel, bool>>();

            // Evaluate each parameter condition
            foreach (var param in parameters)
            {
                // Check if we actually have dependencies to handle
                if (param.Dependencies.Any())
                {
                    // The flag starts true and can only become false: the &= below and the
                    // missing-target branch both clear it, and nothing sets it back. The result is
                    // true only when every referenced parameter exists and none of the conditions
                    // match.
                    var onlyOnce = true;
                    foreach (var dependency in param.Dependencies)
                    {
                        // The target is found by comparing its Id ordinally with the dependency's
                        // parameter name. If several entries share an Id, the first one wins.
                        var dependencyModel = parameters.FirstOrDefault(
                            param1 => param1.Id.Equals(dependency.Parameter, StringComparison.Ordinal));

                        // check if we have found a parameter -> if not -> mark as unused
                        if (dependencyModel != null)
                        {
                            // The pattern is case-insensitive and unanchored, so the condition "1"
                            // also matches "10" and "21". A malformed pattern throws
                            // ArgumentException, which this method does not catch.
                            var regex = new Regex(dependency.Condition, RegexOptions.IgnoreCase);
                            // For example, take conditions "^1$" on A and "^on$" on B. With A =
                            // "0" and B = "off", neither matches and the flag stays true. With A =
                            // "1", the flag becomes false.
                            onlyOnce &= !regex.IsMatch(dependencyModel.ValueString);
                        }
                        else
                        {
                            // A dependency that names an Id not in the list forces the flag to
                            // false, the same result as a matching condition.
                            onlyOnce = false;
                        }
                    }

                    // Exactly one tuple is added per parameter, in the input order.
                    unusedList.Add(new Tuple<IParameterModel, bool>(param, onlyOnce));
                }
                else
                {
                    // No dependencies -> always ok
                    unusedList.Add(new Tuple<IParameterModel, bool>(param, false));
                }
            }

            // The list is fully built before it is returned, unlike Serialize, which is lazy.
            return unusedList;
        }

        /// <summary>
        /// Updates the given parameters.
        /// </summary>
        /// <param name="existingParameters">The existing parameters.</param>
        /// <param name="parameterList">The parameter list.</param>
        public void UpdateParameters(IParameterModelBaseList existingParameters, XElement parameterList)
        {
            // A missing parameter list leaves the existing parameters untouched.
            if (parameterList == null)
            {
                return;
            }

            // Descendants walks every nested level, not only direct children, so each element
            // below the list root is parsed as a parameter. Elements that fail to parse drop out
            // as null. The query is lazy and runs inside the foreach.
            var parameters = parameterList
                .Descendants()
                .Select(this.ParseSingleParameter)
                .Where(p => p != null);

            // Check id and update existing entries
            foreach (var parameter in parameters)
            {
                // Matching uses the existing entry's Id, so a parsed parameter is added or updated
                // depending on whether its Id is already present. An existing entry with a null Id
                // makes this lookup throw.
                var model = existingParameters.FirstOrDefault(param => param.Id.Equals(parameter.Id));

                // New parameters are added through the deferred eventing interface. The existing
                // list must implement it, or this cast throws InvalidCastException.
                if (model == null)
                {
                    ((IDeferredCollectionEventing<IParameterModel>)existingParameters).Add(new[] { parameter });
                }
                else
                {
                    // Only Value is copied; label, range, unit and dependencies keep their
                    // existing values. Each branch casts both sides, so a parsed parameter must
                    // have the same model type as the existing entry with its Id. No branch names
                    // ParameterEnumModel.
                    if (model is ParameterStringModel)
                    {
                        ((ParameterStringModel)model).Value = ((ParameterStringModel)parameter).Value;
                    }
                    else if (parameter is ParameterBoolModel)
                    {
                        ((ParameterBoolModel)model).Value = ((ParameterBoolModel)parameter).Value;
                    }
                    else if (parameter is ParameterCharModel)
                    {
                        ((ParameterCharModel)model).Value = ((ParameterCharModel)parameter).Value;
                    }
                    else if (parameter is ParameterFloatModel)
                    {
                        ((ParameterFloatModel)model).Value = ((ParameterFloatModel)parameter).Value;
                    }
                    else if (parameter is ParameterIntModel)
                    {
                        ((ParameterIntModel)model).Value = ((ParameterIntModel)parameter).Value;
                    }
                    else if (parameter is ParameterUIntModel)
                    {
                        ((ParameterUIntModel)model).Value = ((ParameterUIntModel)parameter).Value;
                    }
                    else if (parameter is ParameterChannelModel)
                    {
                        ((ParameterChannelModel)model).Value = ((ParameterChannelModel)parameter).Value;
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Receives the dependencies.
        /// </summary>
        /// <param name="dependencyParameter">The dependency parameter.</param>
        /// <param name="dependencyConditions">The dependency conditions.</param>
        /// <returns>
        /// Enumeration of <see cref="ParameterDependency" />.
        /// </returns>
        private static IEnumerable<IParameterDependency> ReceiveDependencies(
            IEnumerable<string> dependencyParameter,
            IEnumerable<string> dependencyConditions)
        {
            // A null sequence is treated as empty, so the method always returns a list, possibly
            // empty.
            var parameterArray = (dependencyParameter != null ? dependencyParameter.ToArray() : null) ?? new string[] { };
            var conditionArray = (dependencyConditions != null ? dependencyConditions.ToArray() : null) ?? new string[] { };

            // The loop runs to the shorter list; entries of the longer one without a partner are
            // skipped.
            var maxNumDependencies = parameterArray.Length <= conditionArray.Length ? parameterArray.Length : conditionArray.Length;
            IList<IParameterDependency> dependencies = new List<IParameterDependency>();

            // Pairs are formed by position. For example, parameters ["A", "B", "C"] with
            // conditions ["^1$", "x"] give (A, ^1$) and (B, x), and "C" gets no dependency.
            for (int i = 0; i < maxNumDependencies; i++)
            {
                dependencies.Add(new ParameterDependency(parameterArray[i], conditionArray[i]));
            }

            // A new list is returned on each call, so no two models share a dependency collection.
            return dependencies;
        }

        /// <summary>
        /// Serializes the parameter.
        /// </summary>
        /// <param name="parameterModel">The parameter model.</param>
        /// <param name="isUnused">if set to <c>true</c> [is unused].</param>
        /// <returns>
        /// The serialized xml as <see cref="XElement" />.
        /// </returns>
        private XElement SerializeSingleParameter(IParameterModel parameterModel, bool isUnused = false)
        {
            // The element name is the optional prefix plus Key, so a key that is not a valid XML
            // name throws here. The element text is ValueString, which ParseSingleParameter reads
            // back as the value.
            return new XElement(
                (isUnused ? UnusedPrefix : string.Empty) + parameterModel.Key,
                parameterModel.ValueString,
                this.CreateAttributes(parameterModel),
                new XAttribute(ParameterXmlNames.ParameterSet, this.parameterSet));
        }

        /// <summary>
        /// Create parameter node attributes.
        /// </summary>
        /// <param name="parameterModel">The parameter model.</param>
        /// <returns>
        /// Enumeration of <see cref="XAttribute" />.
        /// </returns>
        private IEnumerable<XAttribute> CreateAttributes(IParameterModel parameterModel)
        {
            // XAttribute rejects null values, so Id, Label and Type must be non-null here, while
            // the default value is guarded below. Primitive values are written in XML's
            // culture-invariant form.
            yield return new XAttribute(ParameterXmlNames.Index, parameterModel.Index);
            yield return new XAttribute(ParameterXmlNames.Id, parameterModel.Id);
            yield return new XAttribute(ParameterXmlNames.Label, parameterModel.Label);
            yield return new XAttribute(ParameterXmlNames.Type, parameterModel.Type);
            // A null default is written as an empty attribute, so the attribute is always present.
            yield return new XAttribute(
                ParameterXmlNames.DefaultValue, parameterModel.DefaultValue ?? string.Empty);
            // The Any check is needed because Aggregate throws on an empty sequence. For
            // dependencies on A and B this writes "A;B", which the parser splits on ';' again.
            yield return new XAttribute(
                ParameterXmlNames.DependencyParameter,
                parameterModel.Dependencies != null && parameterModel.Dependencies.Any()
                    ? parameterModel.Dependencies.Select(dep => dep.Parameter).Aggregate((s1, s2) => s1 + ";" + s2)
                    : string.Empty);
            // The conditions are joined in the same order as the parameters above, so position i
            // of both attributes forms one pair when read back.
            yield return new XAttribute(
                ParameterXmlNames.DependencyConditions,
                parameterModel.Dependencies != null && parameterModel.Dependencies.Any()
                    ? parameterModel.Dependencies.Select(dep => dep.Condition).Aggregate((s1, s2) => s1 + ";" + s2)
                    : string.Empty);

            // The branches switch on the Type string, not on the runtime type. A model whose Type
            // returns "float" must really be a ParameterFloatModel, or the cast throws.
            if (parameterModel.Type == "float")
            {
                var floatParameterModel = (ParameterFloatModel)parameterModel;
                // Doubles are written invariantly, for example 0.5 as "0.5", which matches the
                // invariant ConvertToDouble used when reading.
                yield return new XAttribute(ParameterXmlNames.Min, floatParameterModel.Min);
                yield return new XAttribute(ParameterXmlNames.Max, floatParameterModel.Max);
                yield return new XAttribute(ParameterXmlNames.Resolution, floatParameterModel.Resolution);
                if (floatParameterModel.Unit != null)
                {
                    yield return new XAttribute(ParameterXmlNames.Unit, floatParameterModel.Unit);
                }

                // Decimal digits are always written, because the parser's int cast needs this
                // attribute for every float.
                yield return new XAttribute(ParameterXmlNames.DecimalDigits, floatParameterModel.DecimalDigits);
            }
            else if (parameterModel.Type == "integer")
            {
                var intParameterModel = (ParameterIntModel)parameterModel;
                yield return new XAttribute(ParameterXmlNames.Min, intParameterModel.Min);
                yield return new XAttribute(ParameterXmlNames.Max, intParameterModel.Max);
                yield return new XAttribute(ParameterXmlNames.Resolution, intParameterModel.Resolution);

                // A unit is written only when set, because XAttribute does not accept null.
                if (intParameterModel.Unit != null)
                {
                    yield return new XAttribute(ParameterXmlNames.Unit, intParameterModel.Unit);
                }
            }
            else if (parameterModel.Type == "unsigned")
            {
                // The attributes are written in the same form the parser's uint casts expect, so
                // an unsigned parameter round-trips with its range and resolution.
                var uintParameterModel = (ParameterUIntModel)parameterModel;
                yield return new XAttribute(ParameterXmlNames.Min, uintParameterModel.Min);
                yield return new XAttribute(ParameterXmlNames.Max, uintParameterModel.Max);
                yield return new XAttribute(ParameterXmlNames.Resolution, uintParameterModel.Resolution);

                // As for integers, the unit attribute is left out when no unit is set.
                if (uintParameterModel.Unit != null)
                {
                    yield return new XAttribute(ParameterXmlNames.Unit, uintParameterModel.Unit);
                }
            }
            else if (parameterModel.Type == "enum")
            {
                // Each value is written followed by ';', and the final ';' is removed below. For
                // example, "a" and "b" give "a;b;" and then "a;b".
                var valuesBuilder = new StringBuilder();
                foreach (var value in ((ParameterEnumModel)parameterModel).Values)
                {
                    valuesBuilder.AppendFormat("{0};", value);
                }

                // Removing the last character needs at least one value. An empty Values list makes
                // Remove(-1, 1) throw ArgumentOutOfRangeException.
                yield return new XAttribute(ParameterXmlNames.Values, valuesBuilder.Remove(valuesBuilder.Length - 1, 1).ToString());
            }
            else if (parameterModel.Type == "channel")
            {
                var valuesBuilder = new StringBuilder();
                var parameterChannelModel = (ParameterChannelModel)parameterModel;
                foreach (var value in parameterChannelModel.Values)
                {
                    valuesBuilder.AppendFormat("{0};", value);
                }
                // Besides the element text, a channel also writes its value as an attribute, with
                // a null value written as "". The parser reads the value from the text, not from
                // this attribute.
                yield return new XAttribute(ParameterXmlNames.Value, parameterChannelModel.Value ?? string.Empty);
                yield return new XAttribute(ParameterXmlNames.Values, valuesBuilder.Remove(valuesBuilder.Length - 1, 1).ToString());
                // The bool is written as "true" or "false", which the parser's bool cast reads
                // back.
                yield return new XAttribute(ParameterXmlNames.ShowDerived, parameterChannelModel.ShowDerived);
            }
        }

        /// <summary>
        /// Class containing the expected tag / attribute names.
        /// </summary>
        private static class ParameterXmlNames
        {
            /// <summary>
            /// ID
            /// </summary>
            internal static readonly XName Id = "id";

            /// <summary>
            /// ParameterSet
            /// </summary>
            internal static readonly XName ParameterSet = "ParameterSet";

            /// <summary>
            /// Type of value
            /// </summary>
            internal static readonly XName Type = "type";

            /// <summary>
            /// Possible values for parameter
            /// </summary>
            internal static readonly XName Values = "values";

            /// <summary>
            /// Label for parameter
            /// </summary>
            internal static readonly XName Label = "label";

            /// <summary>
            /// Index within a set
            /// </summary>
            internal static readonly XName Index = "index";

            /// <summary>
            /// Default value as string
            /// </summary>
            internal static readonly XName DefaultValue = "defaultValue";

            /// <summary>
            /// Dependency parameters
            /// </summary>
            internal static readonly XName DependencyParameter = "dependencyParameter";

            /// <summary>
            /// Dependency conditions
            /// </summary>
            internal static readonly XName DependencyConditions = "dependencyCondition";

            /// <summary>
            /// Resolution
            /// </summary>
            internal static readonly XName Resolution = "resolution";

            /// <summary>
            /// Unit of number
            /// </summary>
            internal static readonly XName Unit = "unit";

            /// <summary>
            /// DecimalDigits
            /// </summary>
            internal static readonly XName DecimalDigits = "decimalDigits";

            /// <summary>
            /// Minimum value 
            /// </summary>
            internal static readonly XName Min = "min";

            /// <summary>
            /// Maximum value
            /// </summary>
            internal static readonly XName Max = "max";

            /// <summary>
            /// Value
            /// </summary>
            internal static readonly XName Value = "value";

            /// <summary>
            /// ShowDerived
            /// </summary>
            internal static readonly XName ShowDerived = "showDerived";
        }

        #endregion
    }
}
