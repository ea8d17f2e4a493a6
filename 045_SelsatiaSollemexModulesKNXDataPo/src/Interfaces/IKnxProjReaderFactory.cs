using System.Runtime.Remoting.Contexts;

using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Picks the project reader for a file; secure reports whether the file needs a password.
    /// </summary>
    public interface IKnxProjReaderFactory
    {
        /// <summary>
        /// Factory method to create a new IKnxPrjReader.
        /// </summary>
        /// <param name="secure">Is the KNX password protected</param>
        /// <param name="filePath">Path of the project file</param>
        /// <param name="password">The password (obsolete)</param>
        /// <param name="securePassword">The password as SecureString</param>
        /// <returns>IKnxProjReader</returns>
        IKnxProjReader Create(out bool secure, string filePath, string password = "", string securePassword = "");
    }
}
