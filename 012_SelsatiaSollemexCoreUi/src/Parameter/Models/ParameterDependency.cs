/*
 * Holds one parameter name with its condition string. The tuple constructor maps Item1 to the
 * parameter and Item2 to the condition, and both setters are internal, so only this assembly can
 * change them after construction.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterDependency : IParameterDependency, IPackageParameterDependency
    {
        public ParameterDependency(Tuple<string, string> parameterCondition) : this(parameterCondition.Item1, parameterCondition.Item2)
        {
        }

        public ParameterDependency(string parameter, string condition)
        {
            Parameter = parameter;
            Condition = condition;
        }

        public string Parameter { get; internal set; }

        public string Condition { get; internal set; }
    }
}
