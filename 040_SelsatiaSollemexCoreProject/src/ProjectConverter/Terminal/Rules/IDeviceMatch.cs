namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes the matching informationfor a single device.
    /// </summary>
    public interface IDeviceMatch
    {
        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        IDeviceIdentifier Identifier { get; }

        /// <summary>
        /// Gets the mapping of functions.
        /// </summary>
        IDictionary<int, IFunctionMatch> FuntionMapping { get; }
    }
}
