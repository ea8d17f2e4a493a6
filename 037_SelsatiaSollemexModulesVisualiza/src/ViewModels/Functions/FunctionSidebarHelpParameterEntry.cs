/*
 * Matches one parameter by set name, id and value string. Set names treat null and empty alike,
 * the id is compared case-sensitively, and the value ignores case, so "true" matches "True".
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public class FunctionSidebarHelpParameterEntry : IFunctionSidebarHelpParameterEntry
    {
        private readonly string set;
        private readonly string id;
        private readonly string value;

        public FunctionSidebarHelpParameterEntry(string id, string value, string set = null)
        {
            this.set = set ?? string.Empty;
            this.id = id ;
            this.value = value;
        }

        public bool IdentifierEquals(IParameterModel parameter, string parameterSet = null)
        {
            // When neither side gives a set name, empty is compared with empty, which matches.
            return set.Equals(parameterSet ?? string.Empty) && id.Equals(parameter.Id);
        }

        public bool ContentEquals(IParameterModel parameter, string parameterSet = null)
        {
            return IdentifierEquals(parameter, parameterSet) && value.Equals(parameter.ValueString, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
