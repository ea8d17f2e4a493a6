/*
 * Builds function models for imported devices from the function definitions in each device's
 * package. For each device it gets the physical device model already created earlier, then looks
 * up every function by package id, function type URN and channel type URN. Functions missing from
 * the package are logged and skipped. The rest are created through the function service, together
 * with the function models made so far in this call and the project's visu-access users. Each
 * function then has its parameters adapted. Its datapoint views are matched by index to views the
 * repository already holds under the new function. The returned map pairs imported ids with the
 * function and datapoint-view models.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
#region Using directives

using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

#endregion

public partial class FunctionCreationOperation : CreationOperationBase, IFunctionCreationOperation
{
    #region Fields and properties

    private readonly IRepositoryFactory repositoryFactory;
    private readonly IParameterAdaptionOperation parameterAdaptionOperation;
    private readonly IFunctionService functionService;
    private readonly IPackageService packageService;
    private readonly IUserService userService;

    #endregion

    #region Constructors and destructor

    public FunctionCreationOperation(
        IRepositoryFactory repositoryFactory,
        IParameterAdaptionOperation parameterAdaptionOperation,
        IFunctionService functionService,
        IPackageService packageService,
        IUserService userService)
    {
        this.repositoryFactory = repositoryFactory;
        this.parameterAdaptionOperation = parameterAdaptionOperation;
        this.functionService = functionService;
        this.packageService = packageService;
        this.userService = userService;
    }

    #endregion

    #region Public methods

    public IDictionary<int, IServiceObject> Create(
        IProjectModel projectModel,
        IEnumerable<IDevice> devices,
        IDictionary<int, IServiceObject> createdObjects,
        IRepository repoWithNewItems)
    {
        this.AllCreatedObjects = createdObjects;
        // Reset on each call. CreateFunction reads it while creating later functions, so the order
        // of devices and functions decides what each creation sees.
        this.NewCreatedObjects = new Dictionary<int, IServiceObject>();

        using (var repository = this.repositoryFactory.CreateRepository(repoWithNewItems))
        {
            foreach (var device in devices)
            {
                var physicalDeviceModel = this.GetCreatedModel<IPhysicalDeviceModel>(device.Id);
                // A device without a function list is treated as having none.
                var functions = device?.Functions ?? new IFunction[0];

                foreach (var function in functions)
                {
                    this.CreateFunction(projectModel, function, physicalDeviceModel, repository);
                }
            }
        }

        return this.NewCreatedObjects;
    }

    private void CreateFunction(
        IProjectModel projectModel,
        IFunction function,
        IPhysicalDeviceModel physicalDeviceModel,
        IRepository repository)
    {
        var functionModelFromPackage = GetPackageFunctionModel(
            physicalDeviceModel.PackageId,
            function.TypeUrn,
            function.ChannelTypeUrn);

        if (functionModelFromPackage is null)
        {
            Log.Warn(
                $"The function with id {function.Id}, type {function.TypeUrn} and channel type {function.ChannelTypeUrn} could not be found in device package {physicalDeviceModel.PackageId} and will be ignored.");
            return;
        }

        // A deferred LINQ query over this call's new objects that keeps only function models. It
        // excludes AllCreatedObjects and filters out the datapoint views stored in the same map.
        var createdFunctionModels = this.NewCreatedObjects.Values.OfType<IFunctionModel>();
        // Queried again for each function, so every creation sees the users as they are in the
        // repository at that moment.
        var visuAccessUsers = this.GetVisuAccessUsers(projectModel, repository);
        var functionModel = this.functionService.CreateFunctionWithMainDependencies(
            functionModelFromPackage,
            physicalDeviceModel.Id,
            repository,
            projectModel,
            createdFunctionModels,
            visuAccessUsers,
            function.Name,
            function.IconId);

        // Registered before parameters and views are handled. A repeated function id throws from
        // Dictionary.Add and stops the whole call.
        this.NewCreatedObjects.Add(function.Id, functionModel);
        // Parameters are adapted on the new model after creation, so values from the import
        // override those taken from the package.
        this.parameterAdaptionOperation.Adapt(functionModel, function.Parameters, repository);
        this.HandleDatapointviews(functionModel, function, repository);
    }

    private IUserModel[] GetVisuAccessUsers(IProjectModel projectModel, IRepository repository)
    {
        // Keeps only users for which the user service reports that visu access can be configured.
        return repository.GetChildCollection<IUserModel>(projectModel, Selsatia.Sollemex.Universal.Types.QualifiedName.Users)
            .Where(user => this.userService.IsVisuAccessConfigurable(user))
            .ToArray();
    }

    private IPackageFunctionChannelModel GetPackageFunctionModel(string packageId, string functionUrn, string channelUrn)
    {
        return this.packageService.GetFunctionChannel(packageId, functionUrn, channelUrn);
    }

    private void HandleDatapointviews(
        IFunctionModel functionModel,
        IFunction function,
        IRepository repository)
    {
        // Materialised once, so each view lookup below searches an array instead of querying the
        // repository again.
        var existingDatapointViews = repository.GetChildren<IDatapointviewModel>(functionModel, Selsatia.Sollemex.Universal.Types.QualifiedName.DatapointViews).ToArray();
        foreach (var datapointview in function.DatapointViews)
        {
            // The first existing view with an equal Index wins. An imported view with no matching
            // index is logged as an error and left out of the result.
            var datapointviewModel = existingDatapointViews.FirstOrDefault(dpvm => dpvm.Index.Equals(datapointview.Index));
            if (datapointviewModel is null)
            {
                Log.Error(
                    $"The datapoint view with id {datapointview.Id}, type {datapointview.Urn} on function {function.Id} could not be found in current project and will be ignored.");
                continue;
            }

            // The imported view id is mapped to the view that already exists on the function, not
            // to a new object. A repeated id throws from Dictionary.Add.
            this.NewCreatedObjects.Add(datapointview.Id, datapointviewModel);
        }
    }

    #endregion
}
}
