/*
 * Walks each device template tree and, for every template entity that has a created model of the
 * expected type in the id dictionary, matches each template parameter to the created parameter
 * with the same key. Each matched parameter is offered to every injected additional operation, and
 * each one whose CanUpdate returns true is run with the host, the created parameter and the
 * template. The dictionary and repository are passed unchanged down the walk, and the injected
 * operation list is the only state kept. Within a device, channels are visited first, then
 * functions, then components, each component before its subcomponents and its own channels.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;    
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;
    using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

    /// <summary>
    /// This class provides a default implementation for a <see cref="IParameterUpdateOperation"/>, <see cref="IParameterUpdateOperation.Update"/> is called separately on each device and searches for parameters of entities that might have been modified by another parameter change.
    /// </summary>
    public class ParameterUpdateOperation : IParameterUpdateOperation
    {
        #region Constants and Fields

        /// <summary>
        /// A template name may carry this prefix in front of the created key, so a template named
        /// "&lt;Alt&gt;Address" matches a created parameter keyed "Address".
        /// </summary>
        private const string AlternativeParameterIdentifier = "<Alt>";

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterUpdateOperation));

        /// <summary>
        /// Enumerated once per matched parameter in its given order; every operation that accepts
        /// the parameter runs, not only the first.
        /// </summary>
        private readonly IEnumerable<IAdditionalParameterUpdateOperation> additionalParameterOperations;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterUpdateOperation"/> class.
        /// </summary>
        /// <param name="additionalParameterOperations">
        /// The operations used to update parameters for entities who's used values are dependent on those of other entities.
        /// </param>
        public ParameterUpdateOperation(IEnumerable<IAdditionalParameterUpdateOperation> additionalParameterOperations)
        {
            this.additionalParameterOperations = additionalParameterOperations;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Updates the parameters of all entities of the project.
        /// </summary>
        /// <param name="devices">
        /// The project with its devices.
        /// </param>
        /// <param name="createdObjects">
        /// The dictionary mapping configuration service object ids to the created objects.
        /// </param>
        /// <param name="repository">
        /// The repository containing the created entities.
        /// </param>
        public void Update(IEnumerable<IDevice> devices, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            // Devices are handled one after another, and each keeps the dictionary and repository
            // it was given.
            devices.ForEach(device => this.UpdateDevice(device, createdObjects, repository));
        }

        #endregion

        #region Methods

        private void UpdateChannel(IChannel channel, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
               this.UpdateParameterHost<IChannelModel, IChannel>(channel, createdObjects, repository);
        }

        private void UpdateComponent(IComponent component, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            this.UpdateParameterHost<IComponentModel, IComponent>(component, createdObjects, repository);
            // Subcomponents, together with their own channels, are handled before the component's
            // direct channels.
            component.SubComponents.ForEach(subComponent => this.UpdateSubComponent(subComponent, createdObjects, repository));
            component.Channels.ForEach(channel => this.UpdateChannel(channel, createdObjects, repository));
        }

        private void UpdateDevice(IDevice device, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            // The device itself is never passed to UpdateParameterHost, so only its channels,
            // functions and components have their parameters visited.
            device.Channels.ForEach(channel => this.UpdateChannel(channel, createdObjects, repository));
            device.Functions.ForEach(function => this.UpdateFunction(function, createdObjects, repository));
            device.Components.ForEach(component => this.UpdateComponent(component, createdObjects, repository));
        }

        private void UpdateFunction(IFunction function, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            this.UpdateParameterHost<IFunctionModel, IFunction>(function, createdObjects, repository);
        }

        private void UpdateParameter<TCreated>(TCreated host, IParameter template, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
            where TCreated : class, IGenericParameterHostModel
        {
            // A template named "<Alt>X" matches a created key of either "<Alt>X" or "X"; if a host
            // holds both keys, SingleOrDefault throws because more than one parameter matches.
            var createdParam = host.Parameters.SingleOrDefault(parameter => parameter.Key.Equals(template.Name) || template.Name.Equals(AlternativeParameterIdentifier + parameter.Key));
            // Template parameters that have no created counterpart on this host are skipped
            // without logging.
            if (createdParam != null)
            {
                foreach (var additionalOperation in additionalParameterOperations)
                {
                    // The template is passed along so an operation can decide from its name, for
                    // example whether it carries the prefix, and not only from the created value.
                    if (additionalOperation.CanUpdate(host, createdParam, template, createdObjects, repository))
                    {
                        additionalOperation.Update(host, createdParam, template, createdObjects, repository);
                    }
                }
            }
        }

        private void UpdateParameterHost<TCreated, TTemplate>(TTemplate template, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
            where TCreated : class, IGenericParameterHostModel
            where TTemplate : class, IEntityItemBase, IParameterHost
        {
            // The template id is the key into the created-objects dictionary; an entity that is
            // missing or of another model type only skips its own parameters, because callers
            // still visit its children afterwards.
            if (createdObjects.ContainsKey(template.Id) && createdObjects[template.Id] is TCreated host)
            {
                template.Parameters.ForEach(parameter => this.UpdateParameter(host, parameter, createdObjects, repository));
            }
            else
            {
                // The message does not include the id or the type, so it cannot show which entity
                // was skipped.
                Log.Debug("The object with the id was not created or is not of the correct type.");
            }
        }

        private void UpdateSubComponent(ISubComponent subComponent, IDictionary<int, IServiceObject> createdObjects, IRepository repository)
        {
            this.UpdateParameterHost<ISubComponentModel, ISubComponent>(subComponent, createdObjects, repository);
            // Only the subcomponent's channels are visited here, because subcomponents hold no
            // nested subcomponents in this walk.
            subComponent.Channels.ForEach(channel => this.UpdateChannel(channel, createdObjects, repository));
        }

        #endregion
    }
}
