using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter value evaluation functionality: value validity check, value validation error messages 
    /// </summary>
    public interface IParameterValueEvaluator
    {
        /// <summary>
        /// evaluates a value against a parameters validity expression
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <param name="value">value to validate</param>
        /// <returns>true for a valid and false for an invalid value</returns>
        bool ValidateValue(IParameterModel parameter, object value);

        /// <summary>
        /// evaluates a value against a parameters validity expression and returns a list of messages
        /// describing validation errors
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>a list of error messages</returns>
        IEnumerable<string> EvaluateErrors(IParameterModel parameter, object value);
    }
}
