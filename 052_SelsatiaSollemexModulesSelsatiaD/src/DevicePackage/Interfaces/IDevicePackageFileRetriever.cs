namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;

  /// <summary>determining a device package file retriever and availability testing.</summary>
  public interface IDevicePackageFileRetriever
  {
    /// <summary>Get the device package folder files</summary>
    /// <param name="directoryPath">The directory path.</param>
    /// <returns>A collection of device folders</returns>
    IEnumerable<IFileAccess> Get(string directoryPath);
    /// <summary>Get the device package zip file</summary>
    /// <param name="filePath">The device package path.</param>
    /// <returns> device packages </returns>
    IFileAccess CreateInMemoryZipFile(string filePath);
    /// <summary>Get the device package Obvobex file</summary>
    /// <param name="filePath">The device package path.</param>
    /// <returns> device packages </returns> 
    IFileAccess CreateObvobexFolder(string filePath);
    /// <summary>
    /// Get the Collection device package files from the File Path. 
    /// </summary>
    /// <param name="filePathCollection">The file path.</param>
    /// <returns>Collection of file access objects</returns>
    IEnumerable<IFileAccess> Get(params string[] filePathCollection);
  }
}
