using System;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    /// <summary>
    /// Hands out logical names for new locations that no other location holds yet.
    /// </summary>
    public interface ILocationLogicalNameAllocation : IDisposable
    {
        /// <summary>
        /// Gives a free logical name derived from the suggestion.
        /// </summary>
        string Get(string suggestion);
    }
}
