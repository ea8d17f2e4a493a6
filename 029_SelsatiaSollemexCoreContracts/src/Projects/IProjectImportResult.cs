namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;
    using System.Collections.Generic;
    using Device;

    /// <summary>
    /// Encapsulates the result of a project import operation(<see cref="IProjectImportOperation"/>).
    /// </summary>
    public interface IProjectImportResult 
    {
        /// <summary>
        /// Gets the id of the imported and stored project
        /// </summary>
        string ProjectId { get; }

        /// <summary>
        /// Gets the <see cref="IDeviceUpdateResult"/>s of the import operation
        /// </summary>
        IEnumerable<IDeviceUpdateResult> DeviceUpdateResult { get; }

        /// <summary>
        /// Gets the expcetion, that has been thrown during the import operation
        /// </summary>
        Exception Exception { get; set; }

        /// <summary>
        /// Gets the warnings
        /// </summary>
        IEnumerable<string> Warnings { get; }

        /// <summary>
        /// Gets a flag indicating wither the import oepration has been canceled
        /// </summary>
        bool Canceled { get;}
    }
}
