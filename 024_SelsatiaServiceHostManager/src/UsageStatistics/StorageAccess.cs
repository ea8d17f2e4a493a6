namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// File system access for the usage statistics cache. Relative paths lie below the program's folder
    /// (a service does not start in it); both '\' and '/' separate folders.
    /// </summary>
    public class StorageAccess : IStorageAccess
    {
        public bool DirectoryExists(string directoryName) => Directory.Exists(ToFullPath(directoryName));

        public bool FileExists(string filePath) => File.Exists(ToFullPath(filePath));

        public void CreateDirectory(string directoryName) => Directory.CreateDirectory(ToFullPath(directoryName));

        public void CreateFile(string filePath, byte[] data) => File.WriteAllBytes(ToFullPath(filePath), data);

        public void DeleteFile(string filePath) => File.Delete(ToFullPath(filePath));

        public byte[] ReadFile(string filePath) => File.ReadAllBytes(ToFullPath(filePath));

        /// <summary>
        /// Returns the file names alone, without their folder.
        /// </summary>
        public string[] GetFiles(string directoryName, string fileExtension)
        {
            return Directory.GetFiles(ToFullPath(directoryName), "*" + fileExtension).Select(Path.GetFileName).ToArray();
        }

        private static string ToFullPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
