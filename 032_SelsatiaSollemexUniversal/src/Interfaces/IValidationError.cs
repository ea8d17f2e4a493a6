using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Result of a validation: the error codes found.
    /// </summary>
    public interface IValidationError
    {
        IList<ErrorCodes> Errors { get; }

        bool HasErrors { get; }
    }
}
