using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Handles major changes from kdb <see cref="System.Version"/> 3.4 to 3.5.
    /// </summary>
    public class MajorChangeHandler34To35 : IMajorChangeHandler
    {
        /// <inheritdoc/>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            // no conversion needed
            return new MajorChangeResult()
            {
                Status = MajorChangeResultStatus.Success,
                Message = string.Empty
            };
        }
    }
}
