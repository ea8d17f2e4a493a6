namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a function model.
    /// </summary>
    public interface IFunction : IFirmwareRelatedModel
    {
        /// <summary>
        /// Gets the unique identifier of a <see cref="IFunction"/>.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the required device identifier of a <see cref="IFunction"/>.
        /// </summary>
        int? DeviceId { get; }

        /// <summary>
        /// Gets the name of a source <see cref="IFunction"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the required <see cref="IPackageFunctionModel.FunctionUrn"/> of a source <see cref="IFunction"/>.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the required <see cref="IPackageFunctionModel.ChannelUrn"/> of a source <see cref="IFunction"/>.
        /// </summary>
        string ChannelType { get; }

        /// <summary>
        /// Gets the optional <see cref="IPackageFunctionModel.Icon"/> id of a source <see cref="IFunction"/>.
        /// </summary>
        int? IconId { get; }

        /// <summary>
        /// Gets the optional trade of a function.
        /// To be used with <see cref="ITradeFunction"/> only.
        /// </summary>
        string Trade { get; }

        /// <summary>
        /// Gets the data points of a function.
        /// </summary>
        IFunctionDataPoint[] DataPoints { get; }

        /// <summary>
        /// Gets the parameters of a function.
        /// </summary>
        IParameter[] Parameters { get; }
    }
}
