namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a manufacturer model.
    /// </summary>
    public interface IManufacturer
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the usage.
        /// </summary>
        string Usage { get; }
    }
}
