using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;


namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A service to provide <see cref="IComponentModel"/> instances where the data comes from a <see cref="IRepository"/>.
    /// </summary>
    public interface IComponentService
    {
        /// <summary>
        /// Try to add a <see cref="IComponentModel"/> instance to the Model. In very special cases it is not possible.<br/>
        /// The postcondition is that a possibly added instance is automatically dumped to <paramref name="repository"/>.
        /// </summary>
        ICreateComponentResult TryAddComponent(ILocationModel locationModel, IPackageComponentModel packageComponentModel, ISubDeviceModel subDeviceModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor);

        /// <summary>
        /// Try to add a <see cref="ISubComponentModel"/> instance to the Model. In some cases a <paramref name="componentModel"/> is needed. Depends on <see cref="IPackageSubComponentModel"/>.<see cref="IPackageSubComponentModel.HostComponents"/>
        /// The postcondition is that a possibly added instance is automatically dumped to <paramref name="repository"/>.
        /// </summary>
        ICreateSubComponentResult TryAddSubComponent(ILocationModel locationModel, IPackageSubComponentModel packageSubComponentModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor, IComponentModel componentModel = null);

        /// <summary>
        /// Factory method to create a new instance for a given package model.
        /// </summary>
        IComponentModel CreateComponentModel(IPackageComponentModel devicePackageComponentModel, ISubDeviceModel subDeviceModel, IRepository repository);
        /// <summary>
        /// predecessor and successor fix the sort position of the new sub component.
        /// </summary>
        ISubComponentModel Create(IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor);
 
        /// <summary>
        /// This overload leaves the choice of repository to the implementation.
        /// </summary>
        void Delete(IComponentModelBase componentModel);
        void Delete(IComponentModelBase componentModel, IRepository repository);
        IObservableCollection<IChannelModel> GetChannels(IComponentModelBase componentModel, IRepository repository = null);
        IObservableCollection<ILocationModel> GetAssociatedLocations(IComponentModelBase componentModel);
        IEnumerable<IComponentModel> GetAssociatedComponents(ILocationModel locationModel, IRepository repo = null);
        /// <summary>
        /// Returns components owned by parent; a null repo leaves the repository choice to the
        /// implementation.
        /// </summary>
        IObservableCollection<IComponentModel> GetComponents(IServiceObject parent, IRepository repo = null);
        IObservableCollection<ISubComponentModel> GetSubComponents(IComponentModel component, IRepository repository = null);
        
        /// <summary>
        /// Retrieves the model of a <see cref="IComponentModelBase"/> that holds <paramref name="subComponent"/> as child.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the model has no parents, doesn't exist in any repository or doesn't own a <see cref="IComponentModel"/>.</exception>
        IComponentModel GetHostComponent(ISubComponentModel subComponent);
        /// <summary>
        /// Saves changes to an existing model.
        /// </summary>
        void Update(IComponentModelBase model);
        IEnumerable<ISubComponentModel> GetSubComponentsByUrn(IComponentModel componentModel, string subComponentUrn, IRepository repository);
        IEnumerable<IChannelModel> GetChildChannelsWithParameters(IComponentModelBase componentModel);
        /// <summary>
        /// Tells the service that the object changed in the repository.
        /// </summary>
        void ComponentChanged(IServiceObject serviceObject, IRepository repository);

        /// <summary>
        /// Tells, whether the <see cref="ISubComponentModel"/> is a child of a <see cref="IComponentModel"/> 
        /// with a <see cref="IChannelModel"/> matching the types in <see cref="ISubComponentModel.HostChannelUrns"/>
        /// </summary>
        bool IsContainedComponent(ISubComponentModel model);
        /// <summary>
        /// Makes the component's logical name unique within the sub device.
        /// </summary>
        void SetUniqueLogicalName(IComponentModel componentModel, ISubDeviceModel subDevice, IRepository repository = null);
        /// <summary>
        /// Names the copy after its new parent.
        /// </summary>
        void SetEntityNameCopy(IComponentModel entityCopy, IServiceObject parent, IRepository repository = null);
        /// <summary>
        /// Resets the parameter named by key to its default value.
        /// </summary>
        void SetParameterToDefault(IGenericParameterHostModel componentModel, string key);
        /// <summary>
        /// Finds the component that holds the given channel or channel reference.
        /// </summary>
        IComponentModelBase GetHostingComponent<TChannel>(TChannel channelOrReference) where TChannel : IChannelSimpleModel;

        /// <summary>
        /// A helper method to retrieve the fitting package for a given component instance.
        /// </summary>
        IPackageComponentModel GetPackageComponent(string packageId, string typeUrn);

        /// <summary>
        /// Based on a given <paramref name="locationModel"/> it searches all <see cref="IComponentModel"/> instances that are located in a certain
        /// structure of 
        /// <see cref="ILocationModel"/> -> <see cref="IBuildingModel"/> -> <see cref="IDeviceModel"/> -> <see cref="ISubDeviceModel"/> -> <see cref="IComponentModel"/>
        /// that could potentially collide or conflict in a configurational context (e.g. a <see cref="IPackageComponentModel"/>'s properties). <br></br>
        /// A collision occurs, when any directly or indirectly located component (see also: <see cref="IStructureItem"/> and <see cref="ILocatedModel"/>) 
        /// with the same (see also <see cref="IPackageComponentModel.TypeUrn"/>) can be found.
        /// </summary>
        IEnumerable<IComponentModel> GetCollidingComponents(ILocationModel locationModel, IPackageComponentModel packageComponentModel, IRepository repository, params IComponentModel[] ignoredComponents);
        /// <summary>
        /// Same collision rules, applied to a given set of components; ignoredComponents are left
        /// out, for example the component being moved.
        /// </summary>
        IEnumerable<IComponentModel> GetCollidingComponents(IEnumerable<IComponentModel> locatedComponents, IPackageComponentModel packageComponentModel, IRepository repository, params IComponentModel[] ignoredComponents);
    }
}
