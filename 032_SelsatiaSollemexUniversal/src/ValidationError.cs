/*
 * Collects error codes for one validation result: the list starts empty, can be seeded with a
 * single code, and HasErrors reports whether any code is present.
 */
namespace Selsatia.Sollemex.Universal
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Validation results container class. 
    /// </summary>
    public class ValidationError : IValidationError
    {
        readonly IList<ErrorCodes> errorCodes; 

        public ValidationError()
        {
            this.errorCodes = new List<ErrorCodes>();
        }

        public ValidationError(ErrorCodes error)
            : this()
        {
            this.errorCodes.Add(error);
        }

        /// <summary>
        /// Returns the live list, so codes added through it change HasErrors.
        /// </summary>
        public IList<ErrorCodes> Errors
        {
            get
            {
                return this.errorCodes;
            }
        }

        public bool HasErrors
        {
            get
            {
                return this.errorCodes.Count != 0;
            }
        }
    }
}
