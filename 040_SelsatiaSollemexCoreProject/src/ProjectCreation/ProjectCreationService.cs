/*
 * Builds a new project from a JSON string, a terminal file or a template file. Each source goes
 * through its own factory to produce a conversion result. For a Success or PartialSuccess result,
 * CreateProject closes any open project and then runs the creation operations in a fixed order
 * inside one new repository, saving once at the end. The createdObjects dictionary is the state
 * those steps share: it is cleared at the start of each CreateProject, every step's output is
 * added to it, and later steps such as components, functions, datapoints, channel refs,
 * associations and parameters look up the objects that earlier steps made. The saved project is
 * read back through a fresh repository and returned in the result.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Json;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Extensions;
using log4net;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    internal class ProjectCreationService : IProjectCreationService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectCreationService));

        private readonly IProjectCreationOperation projectCreationOperation;
        private readonly IProjectScopeCreationOperation projectScopeCreationOperation;
        private readonly ITypedElementCreationOperation typedElementCreationOperation;
        private readonly IDeviceCreationOperation deviceCreationOperation;
        private readonly IComponentCreationOperation componentCreationOperation;
        private readonly IFunctionCreationOperation functionCreationOperation;
        private readonly IDatapointCreationOperation datapointCreationOperation;
        private readonly IUserCreationOperation userCreationOperation;
        private readonly IChannelRefActivationOperation channelRefActivationOperation;
        private readonly IAssociationCreationOperation associationCreationOperation;
        private readonly IParameterUpdateOperation parameterUpdateOperation;

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator;
        private readonly IJsonFactory jsonFactory;
        private readonly ITerminalFactory terminalFactory;
        private readonly IProjectTemplateFactory templateFactory;
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Maps int keys to the objects created during the current CreateProject run.
        /// AddCreatedObjects uses Add, so a key that two steps both return throws
        /// ArgumentException, and the catch in CreateProject turns that into a Failed result.
        /// </summary>
        private readonly IDictionary<int, IServiceObject> createdObjects = new Dictionary<int, IServiceObject>();

        public ProjectCreationService(IProjectCreationOperation projectCreationOperation,
            IProjectScopeCreationOperation projectScopeCreationOperation,
            ITypedElementCreationOperation typedElementCreationOperation,
            IDeviceCreationOperation deviceCreationOperation,
            IComponentCreationOperation componentCreationOperation,
            IFunctionCreationOperation functionCreationOperation,
            IDatapointCreationOperation datapointCreationOperation,
            IChannelRefActivationOperation channelRefActivationOperation,
            IAssociationCreationOperation associationCreationOperation,
            IParameterUpdateOperation parameterUpdateOperation,
            ICurrentProjectProvider currentProjectProvider,
            IRepositoryFactory repositoryFactory,
            Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
            IJsonFactory jsonFactory,
            ITerminalFactory terminalFactory,
            IEventAggregator eventAggregator,
            IProjectTemplateFactory templateFactory,
            IUserCreationOperation userCreationOperation)
        {
            this.createRepositoryWithNewItemsDecorator = createRepositoryWithNewItemsDecorator;
            this.jsonFactory = jsonFactory;
            this.terminalFactory = terminalFactory;
            this.eventAggregator = eventAggregator;
            this.templateFactory = templateFactory;
            this.userCreationOperation = userCreationOperation;
            this.repositoryFactory = repositoryFactory;
            this.projectCreationOperation = projectCreationOperation;
            this.projectScopeCreationOperation = projectScopeCreationOperation;
            this.typedElementCreationOperation = typedElementCreationOperation;
            this.deviceCreationOperation = deviceCreationOperation;
            this.componentCreationOperation = componentCreationOperation;
            this.functionCreationOperation = functionCreationOperation;
            this.datapointCreationOperation = datapointCreationOperation;
            this.channelRefActivationOperation = channelRefActivationOperation;
            this.associationCreationOperation = associationCreationOperation;
            this.parameterUpdateOperation = parameterUpdateOperation;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <summary>
        /// Returns null when the conversion is neither Success nor PartialSuccess, whereas the
        /// file-based methods return a result that carries the conversion details. After a
        /// successful creation, each converted document flagged ProjectMayHaveValidationProblems
        /// publishes a validation event. Every such event carries the id of the single project that
        /// was created, because CreateProject only uses the first document.
        /// </summary>
        public IProjectCreationResult CreateProjectFromJson(string jsonDoc)
        {
            var conversionResult = GetJsonConverted(jsonDoc);

            if (conversionResult.Result.Equals(ConversionResultEnum.Success) || conversionResult.Result.Equals(ConversionResultEnum.PartialSuccess))
            {
                var projectCreationResult = CreateProject(conversionResult);

                if (projectCreationResult.Result.Equals(ConversionResultEnum.Success) || projectCreationResult.Result.Equals(ConversionResultEnum.PartialSuccess))
                {
                    conversionResult.Content.ForEach(project =>
                    {
                        if (project.ProjectMayHaveValidationProblems)
                        {
                            eventAggregator.GetEvent<ValidateProjectOnOpeningEvent>().Publish(new ValidateProjectOnOpeningEventArgs(projectCreationResult.CreatedProject.Id));
                        }
                    });
                }

                return projectCreationResult;
            }

            return null;
        }

        public async Task<IProjectCreationResult> CreateProjectFromTerminal(string fileName)
        {
            return await CreateProjectFromFile(fileName, GetTerminalConverted).ConfigureAwait(false);
        }

        public async Task<IProjectCreationResult> CreateProjectFromTemplate(string fileName)
        {
            return await CreateProjectFromFile(fileName, GetTemplateConverted).ConfigureAwait(false);
        }

        private static ProjectCreationResult CreateProjectCreationResult(IConversionResult conversionResult)
        {
            return new ProjectCreationResult()
            {
                Result = conversionResult.Result,
                ResultDetails = conversionResult.Details,
                Message = conversionResult.Message,
                Header = conversionResult.Header,
            };
        }

        /// <summary>
        /// The file is opened read-only with FileMode.Open, so a missing file throws from this
        /// method rather than yielding a Failed result. The stream is disposed before project
        /// creation starts, which means the converter has to read everything it needs inside
        /// getSpecificConversionResult. On success, CreateProject runs synchronously on the calling
        /// thread; only the failure path goes through Task.Run.
        /// </summary>
        private async Task<IProjectCreationResult> CreateProjectFromFile(string fileName, Func<FileStream, IConversionResult> getSpecificConversionResult)
        {
            // Starts as null and is always assigned inside the using block before it is read.
            IConversionResult conversionResult = default(IConversionResult);

            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                conversionResult = getSpecificConversionResult(fileStream);
            }

            if (conversionResult.Result.Equals(ConversionResultEnum.Success) || conversionResult.Result.Equals(ConversionResultEnum.PartialSuccess))
            {
                return CreateProject(conversionResult);
            }

            return await Task.Run(() =>
            {
                return CreateProjectCreationResult(conversionResult);
            }).ConfigureAwait(false);
        }

        private IConversionResult GetJsonConverted(string jsonDoc)
        {
            // The string is encoded as UTF-8 bytes so the JSON factory can take a stream, just as
            // the file-based factories do.
            var jsonStringAsMemoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonDoc));

            return jsonFactory.CreateModel(jsonStringAsMemoryStream);
        }

        private IConversionResult GetTerminalConverted(Stream terminalFileStream)
        {
            return terminalFactory.CreateModel(terminalFileStream);
        }

        private IConversionResult GetTemplateConverted(Stream templateFileStream)
        {
            return templateFactory.CreateModel(templateFileStream);
        }

        private IProjectCreationResult CreateProject(IConversionResult conversionResult)
        {
            // Entries left over from a previous run are removed; without this, reused keys would
            // make Add throw.
            createdObjects.Clear();

            try
            {
                // The decorator wraps a new repository, and every operation below writes through
                // it. Disposing it ends the unit of work on every return path, including the
                // catch.
                using (var repository = createRepositoryWithNewItemsDecorator(repositoryFactory.CreateRepository()))
                {
                    // Only the first converted document is built, and any further documents are
                    // ignored. An empty Content falls through to the Failed result further down.
                    var projectDocument = conversionResult.Content.FirstOrDefault();

                    if (projectDocument != null)
                    {
                        // if a project is still open - close it
                        if (currentProjectProvider.IsProjectOpen())
                        {
                            currentProjectProvider.CloseProject();
                        }

                        // A null Settings, or a name that is empty or only whitespace, such as "
                        // ", falls back to the default new-project text from the resources.
                        var projectName = string.IsNullOrWhiteSpace(projectDocument.Settings?.Name) ? Resources.Resources.DefaultTextNewProject : projectDocument.Settings.Name;
                        var projectModel = projectCreationOperation.Create(repository, projectName, projectDocument);
                        projectScopeCreationOperation.Create(projectModel, projectDocument.Settings, repository);

                        // Only typed elements of type Scene are created here. Zone elements go to
                        // EnsureZones on the next line, and each result is added to createdObjects
                        // before the next step runs.
                        AddCreatedObjects(typedElementCreationOperation.Create(projectModel, projectDocument.TypedElements.Where(typedElement => typedElement.Type.Equals(TypedElementTypeEnum.Scene)), repository));
                        AddCreatedObjects(typedElementCreationOperation.EnsureZones(projectModel, projectDocument.TypedElements.Where(typedElement => typedElement.Type.Equals(TypedElementTypeEnum.Zone)), repository));
                        AddCreatedObjects(userCreationOperation.Create(projectModel, projectDocument.Users, repository));
                        AddCreatedObjects(deviceCreationOperation.Create(projectModel, projectDocument.Devices, repository));

                        // These steps take createdObjects as input, so they must run after
                        // devices, users and typed elements have been added. Each step also
                        // depends on the outputs of the steps before it.
                        AddCreatedObjects(componentCreationOperation.Create(projectDocument.Devices, createdObjects, repository));
                        AddCreatedObjects(functionCreationOperation.Create(projectModel, projectDocument.Devices, createdObjects, repository));
                        AddCreatedObjects(datapointCreationOperation.Create(projectModel, projectDocument.Devices, createdObjects, repository));
                        AddCreatedObjects(channelRefActivationOperation.Create(projectDocument, createdObjects, repository));
                        // Associations and parameter updates only connect or change existing
                        // objects and add nothing to createdObjects. They therefore come after
                        // every object-creating step.
                        associationCreationOperation.EnsureConnections(projectDocument, createdObjects, repository);

                        parameterUpdateOperation.Update(projectDocument.Devices, createdObjects, repository);

                        projectScopeCreationOperation.Update(projectModel, createdObjects, repository);

                        // The only save on the outer repository. It also persists the scope
                        // settings that Update changed. An exception before this line means
                        // nothing from this run is saved.
                        repository.SaveChanges();

                        // Force-closes the current project before the saved project is loaded back
                        // through a separate repository below.
                        currentProjectProvider.ForceCloseProject();

                        using (var readOnlyRepository = repositoryFactory.CreateRepository())
                        {
                            var retVal = new ProjectCreationResult()
                            {
                                Result = conversionResult.Result,
                                CreatedProject = readOnlyRepository.GetById<IProjectModel>(projectModel.Id),
                                ResultDetails = conversionResult.Details
                            };

                            return retVal;
                        }
                    }

                    // Reached only when the conversion produced no document.
                    return new ProjectCreationResult()
                    {
                        Result = ConversionResultEnum.Failed,
                        CreatedProject = null,
                        ResultDetails = conversionResult.Details,
                    };
                }
            }
            catch (Exception ex)
            {
                // The same log text and the same TerminalFileNotValid report error are used
                // whatever the source was, JSON or template included. The caught exception is
                // returned in the result so the caller can inspect it.
                Log.Error($"Failed to import project from terminal file.\nDetails:\n{ex}");

                conversionResult.Details.AddError(ProjectCreationReportResource.TerminalFileNotValid);

                return new ProjectCreationResult()
                {
                    Result = ConversionResultEnum.Failed,
                    CreatedProject = null,
                    ResultDetails = conversionResult.Details,
                    Exception = ex
                };
            }
        }

        /// <summary>
        /// Copies every entry of one step's output into createdObjects. Dictionary Add throws on a
        /// key that is already present.
        /// </summary>
        private void AddCreatedObjects(IDictionary<int, IServiceObject> currentObjects)
        {
            currentObjects.ForEach(locationEntry => createdObjects.Add(locationEntry));
        }
    }
}
