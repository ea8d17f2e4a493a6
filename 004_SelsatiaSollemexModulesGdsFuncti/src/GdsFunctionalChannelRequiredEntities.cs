/*
 * Makes sure the project holds the two application-settings entities this module relies on, one
 * named TimerSettings and one named ScenesSettings. For each, it calls the model creator under
 * QualifiedName.ProjectSettings with a predicate that finds it by EntityName and an initializer
 * that sets the name and the active flag.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;


namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class GdsFunctionalChannelRequiredEntities : IModuleRequiredEntities
    {
        private readonly IModelCreator modelCreator;

        public GdsFunctionalChannelRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
            // The predicate's EntityName must equal the name the initializer sets, or a new entity
            // is created on every call.
            modelCreator.GetOrCreate<IApplicationSettingsModel>(repository, projectId, QualifiedName.ProjectSettings, alwaysCreate, s => s.EntityName.Equals("TimerSettings"),
                s =>
                {
                    s.EntityName = "TimerSettings";
                    // With alwaysCreate true the entity gets IsActive false; otherwise it starts
                    // active.
                    s.IsActive = !alwaysCreate;
                });

            modelCreator.GetOrCreate<IApplicationSettingsModel>(repository, projectId, QualifiedName.ProjectSettings, alwaysCreate, s => s.EntityName.Equals("ScenesSettings"),
                s =>
                {
                    s.EntityName = "ScenesSettings";
                    s.IsActive = !alwaysCreate;
                });
        }
    }
}
