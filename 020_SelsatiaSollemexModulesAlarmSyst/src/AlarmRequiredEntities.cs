using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    using IRightModel = Selsatia.Sollemex.Core.Contracts.Rights.IRightModel;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Rights;
    using Selsatia.Sollemex.Core.Contracts.User;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Core.Contracts.User.Service;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Holds methods to create the required entities for the module.
    /// </summary>
    public partial class AlarmRequiredEntities : IModuleRequiredEntities
    {
        /// <summary>
        /// Both arming orders are zero, so main and dependent security areas get the same arming
        /// order.
        /// </summary>
        private const int MainSecurityArmingOrder = 0;
        private const int DependentSecurityArmingOrder = 0;

        /// <summary>
        /// The model creator.
        /// </summary>
        private readonly IModelCreator modelCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmRequiredEntities"/> class.
        /// </summary>
        /// <param name="modelCreator">
        /// The model creator.
        /// </param>
        public AlarmRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        /// <inheritdoc />
        public void EnsureRequiredEntitiesExist(
            IRepository repository,
            IIdObject projectId,
            IDictionary<object, IEntityModel> createdEntities,
            bool alwaysCreate = false)
        {
            // Must run first. The application created here is the parent under which the alarm
            // model is stored.
            this.AddModuleSettings(repository, projectId, alwaysCreate);
            // The areas returned here are the only ones that later get full-access rights. Areas
            // that existed before are not passed on.
            var createdAreas = this.AddDefaultSecurityAreas(repository, projectId, createdEntities, alwaysCreate);
            this.modelCreator.GetOrCreate(
                repository,
                projectId,
                QualifiedName.ProjectParts,
                alwaysCreate,
                (IAlarmSystemSettingsModel p) => p.SystemType.Equals(SystemTypeEnum.Alarm));
            // Needs the built-in administrator and installer in createdEntities. A missing key
            // throws KeyNotFoundException.
            this.AssociateAdministratorAndInstallerWithAllSecurityAreas(
                repository,
                projectId,
                createdAreas,
                createdEntities,
                alwaysCreate);
        }

        /// <summary>
        /// Associate children and their children with the security area recursively from the specified location, so all
        /// under areas and rooms are associated with the security area.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="location">The location.</param>
        /// <param name="securityArea">The security area.</param>
        private static void AssociateChildrenWithSecurityArea(
            IRepository repository,
            ILocationModel location,
            ISecurityAreaModel securityArea)
        {
            // Walks depth-first through the location tree. Each descendant, at any depth, gets its
            // own association to the same security area. The starting location itself is not
            // associated here.
            foreach (var locationModel in repository.GetChildCollection<ILocationModel>(
                location,
                QualifiedName.Location))
            {
                repository.CreateAssociation(
                    locationModel,
                    securityArea,
                    QualifiedName.LocationHasZone,
                    predecessor: null,
                    sucessor: null);

                // Associate recursively all child locations below.
                AssociateChildrenWithSecurityArea(repository, locationModel, securityArea);
            }
        }

        /// <summary>
        /// It searches for the zone collection typed element.
        /// </summary>
        /// <param name="createdEntities">The created entities.</param>
        /// <returns>The zone models.</returns>
        private ITypedElementModel GetZoneCollectionModel(IDictionary<object, IEntityModel> createdEntities)
        {
            // The indexer throws if no zone entry was created. A zone collection whose sub type is
            // not collection gives null, which callers must handle.
            if (createdEntities[TypedElementTypeEnum.Zone] is ITypedElementModel zoneCollectionModel
                && zoneCollectionModel.SubType.Equals(TypedElementSubTypeEnum.Collection))
            {
                return zoneCollectionModel;
            }

            return null;
        }

        /// <summary>Adds the settings for the alarm module.</summary>
        /// <param name="repository">The repository.</param>
        /// <param name="projectId">The project model id.</param>
        /// <param name="alwaysCreate">
        /// <see langword="true" /> if always already existing services should be overwritten, <see langword="false" /> if not.
        /// </param>
        private void AddModuleSettings(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // The application is found and named by the converted string form of the alarm
            // application name. Lookup and creation therefore always agree on one name.
            var nameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
            var applicationName =
                (string)nameConverter.ConvertTo(QualifiedName.Alarm, typeof(string));

            // Found by entity name alone. A new settings entry starts inactive.
            this.modelCreator.GetOrCreate<IApplicationSettingsModel>(
                repository,
                projectId,
                QualifiedName.ProjectSettings,
                alwaysCreate,
                s => s.EntityName.Equals("AlarmSystemSettings"),
                s =>
                    {
                        s.EntityName = "AlarmSystemSettings";
                        s.IsActive = false;
                    });
            // Matching needs both the name and the alarm application type, so a same-named
            // application of another type leads to a new one being created.
            var createdApplication = this.modelCreator.GetOrCreate<IApplicationModel>(
                repository,
                projectId,
                QualifiedName.Applications,
                alwaysCreate,
                a => a.EntityName.Equals(applicationName) && a.Type.Equals(ApplicationType.Alarm),
                a =>
                    {
                        a.EntityName = applicationName;
                        a.LogicalName = a.EntityName;
                        a.Type = ApplicationType.Alarm;
                    });
            // The alarm model is parented to the application, not the project. This is why the
            // application must be fetched or created first.
            this.modelCreator.GetOrCreate<IAlarmModel>(
                repository,
                createdApplication.Id,
                QualifiedName.Alarm,
                alwaysCreate);
        }

        /// <summary>
        /// Associate administrator and installer with all security areas.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="securityAreas">The security areas.</param>
        /// <param name="createdEntities">The created entities.</param>
        /// <param name="alwaysCreate">The always create flag.</param>
        private void AssociateAdministratorAndInstallerWithAllSecurityAreas(
            IRepository repository,
            IIdObject projectId,
            IList<IZoneModel> securityAreas,
            IDictionary<object, IEntityModel> createdEntities,
            bool alwaysCreate)
        {
            // The guard group's logical name comes from the default mapping. If the mapping gives
            // null or empty, the role name is used instead.
            var securityGuardLogicalName = LogicalNameDefaultMapping.GetLogicalName(
                EntityType.UserGroup,
                UserRole.SecurityGuard.ToString());

            // Only one security guard group is kept per project, matched by role alone. An
            // existing group keeps its current name.
            this.modelCreator.GetOrCreate<IUserGroupModel>(
                repository,
                projectId,
                QualifiedName.UserGroups,
                alwaysCreate,
                g => g.Role.Equals(UserRole.SecurityGuard),
                g =>
                    {
                        g.Role = UserRole.SecurityGuard;
                        g.EntityName = Resources.SecurityGuard;
                        g.LogicalName = securityGuardLogicalName != null && !securityGuardLogicalName.IsEmpty()
                                            ? securityGuardLogicalName
                                            : UserRole.SecurityGuard.ToString();
                    });

            foreach (var securityArea in securityAreas)
            {
                // The right name comes only from the area's UI type, so areas with the same UI
                // type share one right. For example, two areas of one UI type both link to the
                // same right.
                var rightName = $"{securityArea.UiType}FullAccess";
                var createdRight = this.modelCreator.GetOrCreate<IRightModel>(
                    repository,
                    projectId,
                    QualifiedName.Rights,
                    alwaysCreate,
                    r => r.EntityName.Equals(rightName),
                    r =>
                        {
                            r.EntityName = rightName;
                            r.LogicalName = r.EntityName;
                            // Full access means read, write and configure are all set. This only
                            // happens when the right is created. An existing right is reused as it
                            // is.
                            r.Read = r.Write = r.Configure = true;
                        });

                // Associations are created on every call, even when the right already existed.
                repository.CreateAssociation(
                    securityArea,
                    createdRight,
                    QualifiedName.NeededSecurityClearance,
                    predecessor: null,
                    sucessor: null);
                // The administrator and the installer are both given the right of every returned
                // area.
                repository.CreateAssociation(
                    createdEntities[BuiltInUserTypes.Admin],
                    createdRight,
                    QualifiedName.FullAccessRight,
                    predecessor: null,
                    sucessor: null);
                repository.CreateAssociation(
                    createdEntities[BuiltInUserTypes.Installer],
                    createdRight,
                    QualifiedName.FullAccessRight,
                    predecessor: null,
                    sucessor: null);
            }
        }
    }
}
