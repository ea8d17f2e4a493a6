namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Device;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Reads exported project streams without opening the project. Both methods are asynchronous
    /// and take the stream as input.
    /// </summary>
    public interface IProjectStreamingService
    {
        /// <summary>
        /// Opens the project file and filters the device application entries 
        /// so that only the device application for the device passed as a parameter is left.
        /// </summary>
        /// <param name="projectStream">Stream with project</param>
        /// <param name="device">The device.</param>
        /// <returns>A Task, which will return a stream with the requested project</returns>
        Task<Stream> FilterProjectEntries(Stream projectStream, IPhysicalDeviceModel device);

        /// <summary>
        /// Gets the visualization meta data of a project file.
        /// </summary>
        /// <param name="projectStream">Stream with project</param>
        /// <returns>Visualization meta data with all information about visualization</returns>
        Task<IVisualizationMetaData> GetVisualizationMetaData(Stream projectStream);
    }
}
