namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a button.
    /// </summary>
    public interface IButton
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
        /// Gets the label.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Gets the scene id.
        /// </summary>
        int? SceneId { get; }

        /// <summary>
        /// Gets the function id.
        /// </summary>
        int? FunctionId { get; }

        /// <summary>
        /// Gets the preset id.
        /// </summary>
        int? PresetId { get; }

        /// <summary>
        /// Gets the action id.
        /// </summary>
        int? ActionTypeId { get; }

        /// <summary>
        /// Gets the sub action id.
        /// </summary>
        int? ActionTypeValueId { get; }

        /// <summary>
        /// Gets the user value.
        /// </summary>
        string UserValue { get; }
    }
}
