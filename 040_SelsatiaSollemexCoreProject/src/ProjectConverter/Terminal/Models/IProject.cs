namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes a top level KNX terminal project.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        int? TypeId { get; }

        /// <summary>
        /// Gets the system.
        /// </summary>
        SystemIdEnum? SystemId { get; }

        /// <summary>
        /// Gets the order number.
        /// </summary>
        int? Number { get; }

        /// <summary>
        /// Gets the manufacturers.
        /// </summary>
        IEnumerable<IManufacturer> Manufacturers { get; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        IEnumerable<IOption> Options { get; }

        /// <summary>
        /// Gets the calculation configuration.
        /// </summary>
        IProjectCalculation Calculation { get; }

        /// <summary>
        /// Gets the switch range configuration.
        /// </summary>
        IProjectSwitchRange SwitchRange { get; }

        /// <summary>
        /// Gets the customer information.
        /// </summary>
        IProjectCustomer Customer { get; }

        /// <summary>
        /// Gets the network configuration.
        /// </summary>
        IProjectNetwork Network { get; }

        /// <summary>
        /// Gets the door communication configuration.
        /// </summary>
        IProjectDoorCommunication DoorCommunication { get; }

        /// <summary>
        /// Gets the version of this configuration file.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets the creation moment.
        /// </summary>
        DateTime? Created { get; }

        /// <summary>
        /// Gets the last change moment.
        /// </summary>
        DateTime? Changed { get; }

        /// <summary>
        /// Gets the floors.
        /// </summary>
        IEnumerable<IFloor> Floors { get; }

        /// <summary>
        /// Gets the product sets.
        /// </summary>
        IEnumerable<IProductSet> ProductSets { get; }

        /// <summary>
        /// Gets the scenes.
        /// </summary>
        IEnumerable<IScene> Scenes { get; }
    }
}
