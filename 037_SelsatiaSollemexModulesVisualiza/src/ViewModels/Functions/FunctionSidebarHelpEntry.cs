/*
 * Describes one help-table row: a function type, identified by channel type id and URN, and the
 * parameter values that function must carry. IdentifierEquals picks out the rows for a function's
 * type. ContentEquals then requires each listed parameter to match either a top-level parameter or
 * one inside a parameter set.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public class FunctionSidebarHelpEntry : IFunctionSidebarHelpEntry
    {
        private readonly string id;
        private readonly string typeUrn;

        public FunctionSidebarHelpEntry(string id, string urn, params IFunctionSidebarHelpParameterEntry[] parameter)
        {
            this.id = id;
            typeUrn = urn;
            Parameter = parameter;
        }

        /// <summary>Returns a collection of parameters</summary>
        /// <value>The parameter</value>
        public IEnumerable<IFunctionSidebarHelpParameterEntry> Parameter { get; }
        
        public bool IdentifierEquals(IFunctionModel function)
        {
            // Both the id and the URN comparisons are ordinal and case-sensitive.
            return id.Equals(function.ChannelTypeId) && typeUrn.Equals(function.Urn);
        }

        public bool ContentEquals(IFunctionModel function)
        {
            // An empty parameter list makes All return true, so such a row matches on identity
            // alone.
            return IdentifierEquals(function) && Parameter.All(pi => HasMatchingGenericParameter(function, pi) || HasMatchingSetParameter(function, pi));
        }

        private bool HasMatchingGenericParameter(IFunctionModel function, IFunctionSidebarHelpParameterEntry parameterIdentifier)
        {
            IGenericParameterModelBaseList functionParameters = function.Parameters;
            return functionParameters != null && functionParameters.Any(genParam => parameterIdentifier.ContentEquals(genParam));
        }

        private bool HasMatchingSetParameter(IFunctionModel function, IFunctionSidebarHelpParameterEntry parameterIdentifier)
        {
            IParameterSetsModel parameterSets = function.ParameterSetsModel;
            // Passes the set's Key as the set name, so a parameter entry without a set only
            // matches inside a set whose Key is null or empty.
            return parameterSets != null && parameterSets.Any(ps => ps.Any(param => parameterIdentifier.ContentEquals(param, ps.Key)));
        }
    }
}
