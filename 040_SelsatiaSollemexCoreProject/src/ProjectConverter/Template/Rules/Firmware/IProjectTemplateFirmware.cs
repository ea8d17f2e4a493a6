namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Package;

    using Models;

    /// <summary>
    /// Describes a firmware used in a project template.
    /// </summary>
    public interface IProjectTemplateFirmware
    {
        /// <summary>
        /// Gets the used template device.
        /// </summary>
        IDevice Template { get; }

        /// <summary>
        /// Gets the matching firmware device.
        /// </summary>
        IPackageDeviceModel Firmware { get; }

        /// <summary>
        /// Gets the dependencies of a template device referencing other firmares.
        /// </summary>
        IDictionary<IFirmwareRelatedModel, IEnumerable<IPackageModelBase>> Dependencies { get; }
    }
}
