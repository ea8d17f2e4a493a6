namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a datapoint model.
    /// </summary>
    public interface IDatapoint
    {
        /// <summary>
        /// Gets the optional identifier of a device for broadcast datapoints.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name of a source <see cref="IDatapoint"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the required identifier of a source <see cref="IDevice"/>.
        /// </summary>
        int? DeviceId { get; }

        /// <summary>
        /// Gets the required DPT of a datapoint.
        /// </summary>
        string Dpt { get; }

        /// <summary>
        /// Gets the required write KNX group address of a datapoint.
        /// </summary>
        string WriteGroupAddress { get; }

        /// <summary>
        /// Gets the optional read KNX group address of a datapoint.
        /// </summary>
        string ReadGroupAddress { get; }

        /// <summary>
        /// Gets the optional set of KNX group addresses a datapoint reacts on.
        /// </summary>
        string[] ListenerGroupAddresses { get; }

        /// <summary>
        /// Gets the optional initial value of a datapoint.
        /// </summary>
        string DefaultValueInit { get; }

        /// <summary>
        /// Gets the optional value of a datapoint.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Gets an optional value indicating whether to persist a datapoint value.
        /// </summary>
        bool? PersistValue { get; }
    }
}
