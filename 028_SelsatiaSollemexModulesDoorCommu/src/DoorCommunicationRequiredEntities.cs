using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.DoorCommunication
{
    /// <summary>
    /// The door communication module required entities.
    /// </summary>
    public class DoorCommunicationRequiredEntities : IModuleRequiredEntities
    {
        /// <summary>
        /// The icon mapping for 6 fixed DCS Lines.
        /// </summary>
        private readonly Dictionary<int, int> iconMapping6Lines = new Dictionary<int, int>() { { 1, 387 }, { 2, 388 }, { 3, 389 }, { 4, 405 }, { 5, 398 }, { 6, 399 } };

        /// <summary>
        /// The icon mapping for 12 fixed DCS Lines.
        /// </summary>
        private readonly Dictionary<int, int> iconMapping12Lines = new Dictionary<int, int>() { { 1, 387 }, { 2, 387 }, { 3, 388 }, { 4, 388 }, { 5, 389 }, { 6, 389 }, { 7, 405 }, { 8, 405 }, { 9, 398 }, { 10, 398 }, { 11, 399 }, { 12, 399 } };

        /// <summary>
        /// The model creator.
        /// </summary>
        private readonly IModelCreator modelCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoorCommunicationRequiredEntities"/> class.
        /// </summary>
        /// <param name="modelCreator">The model creator.</param>
        public DoorCommunicationRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        /// <inheritdoc />
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
            // Module settings and lines are created before the system settings; with alwaysCreate
            // true each step creates fresh entities even if matches exist.
            this.AddModuleSettings(repository, projectId, alwaysCreate);
            this.AddDefaultDcsLines(repository, createdEntities, alwaysCreate);

            // add system settings of the project
            this.modelCreator.GetOrCreate<IDoorCommunicationSystemSettingsModel>(repository, projectId, QualifiedName.ProjectParts, alwaysCreate, p => p.SystemType.Equals(SystemTypeEnum.Dcs));
        }

        /// <summary>
        /// Add module settings.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="projectId">The project arr id.</param>
        /// <param name="alwaysCreate">Always create the default entities..</param>
        private void AddModuleSettings(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            this.modelCreator.GetOrCreate<IApplicationSettingsModel>(repository, projectId, QualifiedName.ProjectSettings, alwaysCreate, settingsModel => settingsModel.EntityName.Equals("DoorCommunicationSettings"), settingsModel =>
             {
                 settingsModel.EntityName = "DoorCommunicationSettings";
                 settingsModel.IsActive = false;
             });
        }

        /// <summary>
        /// Add the default DCS lines.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="createdEntities">The created entities.</param>
        /// <param name="alwaysCreate">Always create the default entities..</param>
        private void AddDefaultDcsLines(IRepository repository, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate)
        {
            // Get the created <see cref="IZoneCollectionsModel"> from the created <see cref="IEntityModel"/>.
            var zoneCollectionModel = this.GetZoneCollectionModel(createdEntities);

            // An existing door communication line under the zone collection skips creating all
            // default lines, so a project with only some lines is never topped up. A null zone
            // collection model makes the Id access throw.
            if (!alwaysCreate && this.modelCreator.GetExisting<IDcsLineModel>(repository, zoneCollectionModel.Id, QualifiedName.Node, s => s.UiType.Equals(UiTypeEnum.DcsLine)) != null)
            {
                return;
            }

            // The toggle is read here and again per line in CreateDefaultDcsLine; both reads must
            // agree, or a 12 line project gets "Simple" names.
            bool useEnhancedDcsLines = Sollemex.Universal.FeatureToggles.FeatureToggle.Instance["UseEnhancedDcsLines"];
            // Line count is 12 with the toggle on and 6 with it off; GetDcsLineIconId only knows
            // these two counts.
            int maxDcsLines = useEnhancedDcsLines ? 12 : 6;

            for (int lineCount = 1; lineCount <= maxDcsLines; lineCount++)
            {
                this.CreateDefaultDcsLine(repository, zoneCollectionModel.Id, alwaysCreate, this.GetDcsLineIconId(lineCount, maxDcsLines), lineCount);
            }
        }

        /// <summary>
        /// Keys run 1..maxDcsLines; the 12 line map repeats each 6 line icon twice, e.g. lines 3
        /// and 4 both get 388. A line number missing from the map throws KeyNotFoundException.
        /// </summary>
        private int GetDcsLineIconId(int lineCount, int maxDcsLines)
        {
            switch (maxDcsLines)
            {
                case 6:
                    return this.iconMapping6Lines[lineCount];

                case 12:
                    return this.iconMapping12Lines[lineCount];

                default:
                    return 327;
            }
        }

        /// <summary>
        /// Creates a DCS line with the defined params.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="zonesCollectionId">The zones collection id of type zones.</param>
        /// <param name="alwaysCreate">Always create the default entities.</param>
        /// <param name="iconId">The icon id for the dcsline.</param>
        /// <param name="lineCount">The index of the dcs line.</param>
        private void CreateDefaultDcsLine(IRepository repository, IIdObject zonesCollectionId, bool alwaysCreate, int iconId, int lineCount)
        {
            // Resource keys look like "DoorCommunicationLine" + "Simple" + "3" without the toggle
            // and "DoorCommunicationLine3" with it.
            string enhanced = Sollemex.Universal.FeatureToggles.FeatureToggle.Instance["UseEnhancedDcsLines"] ? string.Empty : "Simple";

            string entityName = Resources.Resources.ResourceManager.GetString(Enum.GetName(typeof(UiTypeEnum), UiTypeEnum.DcsLine) + enhanced + lineCount.ToString());
            // With no resource found the name falls back to the enum name and number, e.g.
            // "DoorCommunicationLine 3".
            entityName = string.IsNullOrEmpty(entityName) ? $"{UiTypeEnum.DcsLine.ToString()} {lineCount}" : entityName;
            var logicalName = UiTypeEnum.DcsLine.ToString() + lineCount.ToString();
            var smartIndex = lineCount.ToString();

            // The match checks type, sub type, UI type and the line's logical name, so without
            // alwaysCreate each call finds line N only, not a line created for another number.
            this.modelCreator.GetOrCreate<IDcsLineModel>(repository, zonesCollectionId, QualifiedName.Node, alwaysCreate, lineModel => (lineModel.Type.Equals(TypedElementTypeEnum.Zone)) && (lineModel.SubType.Equals(TypedElementSubTypeEnum.DcsLine)) && (lineModel.UiType.Equals(UiTypeEnum.DcsLine)) && (lineModel.LogicalName == logicalName), lineModel =>
            {
                lineModel.UiType = UiTypeEnum.DcsLine;
                lineModel.EntityName = entityName;
                lineModel.LogicalName = logicalName;
                lineModel.Type = TypedElementTypeEnum.Zone;
                lineModel.SubType = TypedElementSubTypeEnum.DcsLine;
                lineModel.IconId = iconId.ToString();
                lineModel.SmartIndex = smartIndex;
            });
        }

        /// <summary>
        /// Get a <see cref="ITypedElementModel"/> for <see cref="TypedElementTypeEnum"/> <see cref="TypedElementTypeEnum.Zone"/> and <see cref="TypedElementSubTypeEnum"/> <see cref="TypedElementSubTypeEnum.Collection"/>.
        /// </summary>
        /// <param name="createdEntities">The created entities.</param>
        /// <returns>The <see cref="ITypedElementModel"/>.</returns>
        private ITypedElementModel GetZoneCollectionModel(IDictionary<object, IEntityModel> createdEntities)
        {
            // The indexer throws if the dictionary has no ZoneCollections entry; a wrong type or
            // sub type returns null.
            return createdEntities[TypedElementTypeEnum.Zone] is ITypedElementModel typedElementModel && typedElementModel.SubType.Equals(TypedElementSubTypeEnum.Collection) ? typedElementModel : null;
        }
    }
}
