using System.Collections.Generic;

using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Outcome of adding a component.
    /// </summary>
    public interface ICreateComponentResult
    {
        /// <summary>
        /// When false, Messages explain why nothing was added.
        /// </summary>
        bool AddResult { get; }
        IEnumerable<string> Messages { get; }
        /// <summary>
        /// Left empty when the add failed.
        /// </summary>
        IComponentModel CreatedComponent { get; set; }

        /// <summary>
        /// Position of the new <see cref="IComponentModel"/> or <see cref="ISubComponentModel"/>. It defines the newly assigned <see cref="ISmartIndex"/> if a parameter has been used.
        /// </summary>
        ISmartIndex Position { get; }
    }
}
