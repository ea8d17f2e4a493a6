namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal rocker.
    /// </summary>
    public interface IRocker
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the number.
        /// </summary>
        int? Number { get; }

        /// <summary>
        /// Gets the buttons.
        /// </summary>
        IEnumerable<IButton> Buttons { get; }
    }
}
