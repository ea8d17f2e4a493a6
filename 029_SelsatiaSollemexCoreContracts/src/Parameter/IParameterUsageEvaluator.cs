using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// evaluates a set of parameters for usability depending on dependency conditions
    /// </summary>
    public interface IParameterUsageEvaluator
    {
        /// <summary>
        /// evaluates a set of parameters for usability depending on dependency conditions
        /// </summary>
        /// <returns>a list of parameters with their kind of usage as an evaluation result</returns>
        IEnumerable<IEvaluatedParameterUsage> EvaluateParameters(IParameterSetsModel parameterSets,
            IGenericParameterModelBaseList genericParameters, string genericParameterSet, bool conjunction = true);
    }
}
