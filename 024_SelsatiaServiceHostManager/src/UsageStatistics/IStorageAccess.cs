namespace Selsatia.Service.HostManager.UsageStatistics
{
    /// <summary>
    /// File system access is kept behind this interface so usage statistics storage can be replaced
    /// in tests.
    /// </summary>
    public interface IStorageAccess
    {
        /// <summary>
        /// Checks if a filepath exists.
        /// </summary>
        /// <param name="directoryName"> Directory path. </param>
        /// <returns> True if the directory exists. </returns>
        bool DirectoryExists(string directoryName);

        /// <summary>
        /// Checks if a filepath exists.
        /// </summary>
        /// <param name="filePath"> Filepath.</param>
        /// <returns> True if the file exists. </returns>
        bool FileExists(string filePath);

        /// <summary>
        /// Creates a new directory in the given path.
        /// </summary>
        /// <param name="directoryName"> Directory path.</param>
        void CreateDirectory(string directoryName);

        /// <summary>
        /// Creates a file in the path given.
        /// </summary>
        /// <param name="filePath"> Filepath.</param>
        /// <param name="data"> File contents.</param>
        void CreateFile(string filePath, byte[] data);

        /// <summary>
        /// Deletes a file in the path given.
        /// </summary>
        /// <param name="filePath"> Filepath.</param>
        void DeleteFile(string filePath);

        /// <summary>
        /// Reads a file in the path given.
        /// </summary>
        /// <param name="filePath"> Filepath.</param>
        /// <returns> File contents.</returns>
        byte[] ReadFile(string filePath);

        /// <summary>
        /// Lists files in the given directory.
        /// </summary>
        /// <returns> File paths.</returns>
        /// <param name="directoryName">Path to the directory. </param>
        /// <param name="fileExtension">Extension of file to fetch. </param>
        string[] GetFiles(string directoryName, string fileExtension);
    }
}
