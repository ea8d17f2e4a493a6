namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using System.Collections.Generic;

    /// <summary>
    /// Updates the <see cref="Selsatia.Sollemex.Core.Contracts.Parameter.IDeviceParameterModel"/>'s values
    /// of type PRIMARYADDR and SECONDARYADDR with the information, that a parameter has been created for.
    /// The <see cref="Selsatia.Sollemex.Core.Contracts.Device.IDeviceModel"/> that the 
    /// <see cref="Selsatia.Sollemex.Core.Contracts.Parameter.IDeviceParameterModel"/>s have been created for,
    /// need to be part of the <see cref="System.Collections.Generic.IEnumerable{IServiceObject}"/> parameter, 
    /// that is returned by the 
    /// <see cref="Selsatia.Sollemex.Core.Contracts.ProjectCreation.ITypedElementCreationOperation.Create(Selsatia.Sollemex.Core.Contracts.Projects.IProjectModel, IEnumerable{Selsatia.Sollemex.Core.Contracts.ProjectCreation.ITypedElement}, IRepository)"/>
    /// method.
    /// </summary>
    public interface IParameterUpdateOperation
    {
        /// <summary>
        /// Updates the <see cref="Selsatia.Sollemex.Core.Contracts.Parameter.IDeviceParameterModel"/>
        /// </summary>
        /// <param name="devices">Devices contained in project</param>
        /// <param name="createdObjects">all IServiceObjects contained in project</param>
        /// <param name="repository">The technical repository, a <see cref="Selsatia.Sollemex.Core.Contracts.Parameter.IDeviceParameterModel"/> references to</param>
        void Update(IEnumerable<IDevice> devices, IDictionary<int, IServiceObject> createdObjects, IRepository repository);
    }
}
