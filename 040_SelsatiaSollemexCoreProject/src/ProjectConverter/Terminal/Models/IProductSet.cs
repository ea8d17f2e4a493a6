namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a product set.
    /// </summary>
    public interface IProductSet
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the frame height.
        /// </summary>
        double? FrameHeight { get; }

        /// <summary>
        /// Gets the installation height.
        /// </summary>
        double? InstallationHeight { get; }

        /// <summary>
        /// Gets the products.
        /// </summary>
        IEnumerable<IProduct> Products { get; }
    }
}
