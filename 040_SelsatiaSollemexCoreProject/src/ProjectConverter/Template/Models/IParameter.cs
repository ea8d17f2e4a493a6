namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a parameter model.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        string Value { get; }
    }
}
