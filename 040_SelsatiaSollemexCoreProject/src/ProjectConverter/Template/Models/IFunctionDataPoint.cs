namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a function datapoint model.
    /// </summary>
    public interface IFunctionDataPoint
    {
        /// <summary>
        /// Gets a function specific index of a datapoint.
        /// </summary>
        int? Index { get; }

        /// <summary>
        /// Gets the identifier of a <see cref="IDatapoint"/> to reference.
        /// </summary>
        int? DataPointId { get; }
    }
}
