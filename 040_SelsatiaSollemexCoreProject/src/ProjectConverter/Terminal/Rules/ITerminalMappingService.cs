namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    /// <summary>
    /// Describes a service for providing information about mapping between KNX Terminal and universal project model.
    /// </summary>
    public interface ITerminalMappingService
    {
        /// <summary>
        /// Gets the matching room for a specified room type.
        /// </summary>
        /// <param name="terminalVersion">The KNX Terminal version.</param>
        /// <param name="roomTypeId">The room type identifier.</param>
        /// <returns>The matching room.</returns>
        IRoomMatch GetMatchingRoom(int terminalVersion, int roomTypeId);

        /// <summary>
        /// Checks whether a device is mapped for the current terminal.
        /// </summary>
        /// <param name="terminalVersion">The KNX Terminal version.</param>
        /// <param name="packageId">The package identifier.</param>
        /// <returns><c>true</c> if this device is mapped; <c>false</c> otherwise.</returns>
        bool ValidateDeviceMapping(int terminalVersion, string packageId);

        /// <summary>
        /// Gets the matching function for a specified function type.
        /// </summary>
        /// <param name="terminalVersion">The KNX Terminal version.</param>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="functionTypeId">The function type identifier.</param>
        /// <returns>The matching function.</returns>
        IFunctionMatch GetMatchingFunction(int terminalVersion, string packageId, int functionTypeId);

        /// <summary>
        /// Validates that that a version is mapped.
        /// </summary>
        /// <param name="terminalVersion">The mapping version to validate.</param>
        /// <returns><c>true</c> if the version is mapped; <c>false</c> otherwise.</returns>
        bool ValidateMapping(int terminalVersion);
    }
}
