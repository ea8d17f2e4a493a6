/*
 * Holds a dependency as two strings, the name of another parameter and a condition. The
 * constructor sets both, and afterwards only code in the same assembly can change them.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions.Parameter
{
    public class ParameterDependency : IParameterDependency
    {
        public ParameterDependency(string parameter, string condition)
        {
            Parameter = parameter;
            Condition = condition;
        }

        public string Parameter { get; internal set; }

        public string Condition { get; internal set; }
    }
}
