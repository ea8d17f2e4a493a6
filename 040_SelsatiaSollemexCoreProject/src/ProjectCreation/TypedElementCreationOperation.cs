using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Extensions;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    /// <summary>
    /// This class is responsible to create the building structure out of typed elements.
    /// </summary>
    public class TypedElementCreationOperation : ITypedElementCreationOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(TypedElementCreationOperation));

        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILocationService locationService;
        private readonly Func<IIdObject, ILocationModel> locationCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedElementCreationOperation" /> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="locationService">The location service.</param>
        /// <param name="locationCreator">The model creator.</param>
        public TypedElementCreationOperation(IRepositoryFactory repositoryFactory, ILocationService locationService, Func<IIdObject, ILocationModel> locationCreator)
        {
            this.repositoryFactory = repositoryFactory;
            this.locationService = locationService;
            this.locationCreator = locationCreator;
        }

        /// <summary>
        /// Creates the building structure.
        /// </summary>
        /// <param name="projectModel">The project model.</param>
        /// <param name="typedElements">The typed elements.</param>
        /// <param name="repo">The repo.</param>
        /// <returns></returns>
        public IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<ITypedElement> typedElements, IRepository repo)
        {
            using (var repository = repositoryFactory.CreateRepository(repo))
            {
                // Keys are the typed element ids from the import, not repository ids. A later
                // duplicate id is logged and dropped, so the first location created for that id
                // wins.
                IDictionary<int, IServiceObject> result = new Dictionary<int, IServiceObject>();
                // All top-level typed elements are created below this entry point, and their
                // children are nested below them in turn.
                var root = locationService.GetEntryPoint(repository, projectModel); // Get Reference to root building

                foreach (var entry in CreateBuildingStructure(repository, root, typedElements))
                {
                    if (!result.ContainsKey(entry.Key))
                    {
                        result.Add(entry.Key, entry.Value);
                    }
                    else
                    {
                        Log.Error($"TypedElement {entry.Value.EntityName} with id {entry.Key} was ignored because the id already exists.");
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Ensures that the wanted zones are added to the project exactly once.
        /// </summary>
        /// <param name="projectModel">The project model.</param>
        /// <param name="zones">The zones to ensure.</param>
        /// <param name="repo">The repo.</param>
        /// <returns></returns>
        public IDictionary<int, IServiceObject> EnsureZones(IProjectModel projectModel, IEnumerable<ITypedElement> zones, IRepository repo)
        {
            using (var repository = repositoryFactory.CreateRepository(repo))
            {
                // Only zones whose logical name already exists in the project are returned.
                // Imported zones with no match are left out, and no new zones are created.
                return EvaluateZones<IZoneModel>(projectModel, zones, repository).ToDictionary(entry => entry.Key, entry => entry.Value as IServiceObject);
            }
        }

        /// <summary>
        /// Creates the building structure.
        /// This method is recursively called until each of the locations of the typedElements is created
        /// and assigned according to its level in the database.
        /// </summary>
        /// <param name="repository">The context.</param>
        /// <param name="currentLocation">The root.</param>
        /// <param name="locations">The locations.</param>
        /// <returns></returns>
        private IDictionary<int, ILocationModel> CreateBuildingStructure(IRepository repository, ILocationModel currentLocation, IEnumerable<ITypedElement> locations)
        {
            IDictionary<int, ILocationModel> result = new Dictionary<int, ILocationModel>();

            // Each call on the recursion starts a fresh index, so siblings are numbered 0, 1, 2
            // within their own parent. For example, the third child of any parent gets the index
            // "2".
            var index = 0; // The initial index for Locations
            foreach (var typedElement in locations)
            {
                var locationEntry = CreateLocation(repository, currentLocation, typedElement, index++); // Creates location and returns the location by reloading it via its Id to get all the type information correctly.
                // A location that failed to reload (null) or has a non-positive element id is kept
                // out of the result. Its children are still processed.
                if (locationEntry.Key > 0 && locationEntry.Value != null && !result.ContainsKey(locationEntry.Key))
                {
                    AddEntryToResult(result, locationEntry);
                }

                // If the location could not be reloaded, its children are attached to the current
                // parent, so one level of nesting is lost instead of the whole subtree.
                CreateBuildingStructure(repository, locationEntry.Value ?? currentLocation, typedElement.TypedElements).ForEach(entry => { AddEntryToResult(result, entry); });
            }

            return result;
        }

        /// <summary>
        /// Adds the entry to the result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="entry">The entry.</param>
        private void AddEntryToResult(IDictionary<int, ILocationModel> result, KeyValuePair<int, ILocationModel> entry)
        {
            if (!result.ContainsKey(entry.Key))
            {
                result.Add(entry);
            }
            else
            {
                // The location already exists in the repository at this point. Only the id mapping
                // is lost, so the caller cannot reach this location through the element id.
                Log.Warn($"The location with the id {entry.Key} and the logical name {entry.Value.EntityName} was not added to the result because the key is already in use.\nBut it was created in the building structure.");
            }
        }

        /// <summary>
        /// Creates the location.
        /// </summary>
        /// <param name="repository">The context.</param>
        /// <param name="root">The root.</param>
        /// <param name="typedElement">The typed element.</param>
        /// <param name="index">The index.</param>
        /// <returns>
        /// The Location that was created with KEY > 0
        /// </returns>
        private KeyValuePair<int, ILocationModel> CreateLocation(IRepository repository, ILocationModel root, ITypedElement typedElement, int index)
        {
            ILocationModel location;
            // The index is fixed when the location is created, and the setter callback ignores its
            // input, so the value cannot be changed through this object.
            ISmartIndex nextIndex = new SmartIndex(() => $"{index}", ignore => { });

            // This locationTemplate is used to save the location in the repository. Later on we will reload this location via the repository to get all type information correctly.
            var locationTemplate = CreateTemplate(typedElement.Name, typedElement.LogicalName, typedElement.SubType, typedElement.IconId, nextIndex);
            locationService.CreateLocation(locationTemplate, root, repository); // Save New Location to Repository

            // Changes are saved before every reload so that GetById can find the new location.
            // This means the repository is written once per typed element, not once per batch.
            repository.SaveChanges();
            location = repository.GetById<ILocationModel>(locationTemplate.Id);
            // The key is the imported element id, not the id of the saved location.
            return new KeyValuePair<int, ILocationModel>(typedElement.Id, location);
        }

        /// <summary>
        /// Creates the template.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="logicalName">The identifier.</param>
        /// <param name="subType">The sub type.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="smartIndex">The smart index.</param>
        /// <returns></returns>
        private ILocationModel CreateTemplate(string name, string logicalName, TypedElementSubTypeEnum subType, int icon, ISmartIndex smartIndex = null)
        {
            // The creator is given null, so it must build a fresh model that is not tied to any
            // existing object.
            ILocationModel locationModel = locationCreator(null);

            locationModel.Type = TypedElementTypeEnum.Location_1;
            locationModel.SubType = subType;
            locationModel.EntityName = name;
            locationModel.LogicalName = logicalName;
            locationModel.IconId = icon.ToString();
            // The UI type is matched by the subtype's enum name. If the converter yields null, the
            // UI type falls back to Undefined.
            locationModel.UiType = (UiTypeEnum)(new UiTypeEnumConverter().ConvertFrom(Enum.GetName(typeof(TypedElementSubTypeEnum), subType)) ?? UiTypeEnum.Undefined);

            locationModel.Tilesize = 1;
            locationModel.SmartIndex = SmartIndex.CreateNewIndex(smartIndex); /// We update each object's index
            return locationModel;
        }

        /// <summary>
        /// Evaluates the zones to only return the zones that are present in the project. Additionally the returned zones are the arriving as an IServiceObject.
        /// </summary>
        /// <typeparam name="TZone"></typeparam>
        /// <param name="projectModel">The project model.</param>
        /// <param name="zones">The zones.</param>
        /// <param name="repository">The repository.</param>
        /// <returns></returns>
        private IDictionary<int, TZone> EvaluateZones<TZone>(IProjectModel projectModel, IEnumerable<ITypedElement> zones, IRepository repository)
            where TZone : class, IZoneModel
        {
            // Beware that there can only be one zonecollection per project
            var zonecollection = repository.GetChildCollection<IZoneModel>(projectModel, QualifiedName.Node).FirstOrDefault();

            // ToDictionary throws if two project zones share a logical name. If there is no zone
            // collection, zonecollection is null and is passed straight to the lookup.
            Dictionary<string, TZone> projectZones = repository.GetChildCollection<TZone>(zonecollection, QualifiedName.Node)
                .ToDictionary(zone => zone.LogicalName, zone => zone);

            // Matching uses case-sensitive ordinal string equality on LogicalName. An imported
            // zone without a logical name would throw here, and a duplicate imported id would make
            // ToDictionary throw.
            return zones.Where(zone => projectZones.Any(projectZone => projectZone.Value.LogicalName.Equals(zone.LogicalName))).ToDictionary(zone => zone.Id, zone => projectZones.FirstOrDefault(projectZone => projectZone.Value.LogicalName.Equals(zone.LogicalName)).Value);
        }
    }
}
