/*
 * Repairs enabled scene sets in which a data point has fewer per-scene configurations than the set
 * has scenes. Each short data point gets a list rebuilt for indices 1 to the scene count, keeping
 * existing entries by Index and filling gaps with disabled, empty entries. Every repaired set is
 * updated in the repository and gets a message, and SaveChanges runs once at the end only if
 * something changed. Validate reports nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.ProjectIntegrity;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ProjectIntegrity
{
    public class SceneConfigurationRule: ProjectIntegrityRuleBase<ISceneSetModel>, ISceneConfigurationRule
    {
        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            return new List<string>();
        }

        /// <summary>
        /// Disabled scene sets are skipped entirely.
        /// </summary>
        public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            var resultMessages = new List<string>();

            ISceneSetModel[] sceneSetModels = objectsToBeChecked.OfType<ISceneSetModel>()
                                                                .Where(scene => scene.Enabled)
                                                                .ToArray();

            RepairDataPointConfigurations(repository, sceneSetModels, resultMessages);

            return resultMessages;
        }

        private void RepairDataPointConfigurations(IRepository repository, ISceneSetModel[] sceneSetModels, List<string> messages)
        {
            // Batches persistence: several repaired sets cause one SaveChanges, and no repair
            // causes none.
            var anyRepaired = false;

            foreach (var sceneSet in sceneSetModels)
            {
                if (!CheckSceneSet(sceneSet)) { continue; }

                repository.Update(sceneSet);
                anyRepaired = true;
                messages.Add(CreateSceneMessage(sceneSet));
            }

            if (anyRepaired) { repository.SaveChanges(); }
        }

        private string CreateSceneMessage(ISceneSetModel sceneSetModel)
        {
            return "The scene set " + sceneSetModel.EntityName + "/" + sceneSetModel.LogicalName + " was corrupt (missing scene data point configurations) and was automatically fixed by adding missing configurations. Please check the data point values of each scene.";
        }

        /// <summary>
        /// Changes the model in place and returns true if any data point was rebuilt. Only the
        /// count is checked, so a data point with enough entries but the wrong indices is left as
        /// is.
        /// </summary>
        private bool CheckSceneSet(ISceneSetModel sceneSetModel)
        {
            var wasRepaired = false;
            var sceneSetSize = sceneSetModel.SceneConfigurations.Count;

            foreach (var sceneDataPoint in sceneSetModel.SceneDataPoints)
            {
                if (sceneDataPoint.SceneDataPointConfigurations.Count >= sceneSetSize)
                {
                    continue;
                }

                // Built before Clear because it reads the existing entries. Entries whose Index is
                // outside 1 to the scene count are dropped. For 3 scenes and existing indices
                // {1,3}, the result is existing 1, new 2, existing 3.
                var configurations = PrepareConfigurations(sceneSetSize, sceneDataPoint);
                sceneDataPoint.SceneDataPointConfigurations.Clear();
                configurations.ForEach(newConfiguration => sceneDataPoint.SceneDataPointConfigurations.Add(newConfiguration));

                wasRepaired = true;
            }

            return wasRepaired;
        }

        private ISceneDataPointConfiguration[] PrepareConfigurations(int sceneConfigurationsCount, ISceneDataPoint sceneDataPoint)
        {
            var sceneDataPointConfigurations = new List<ISceneDataPointConfiguration>();

            // Scene configurations are taken as numbered from 1 up to the count.
            for (var index = 1; index <= sceneConfigurationsCount; index++)
            {
                var configuration = GetExistingDataPointConfiguration(sceneDataPoint.SceneDataPointConfigurations, index);

                if (configuration != null)
                {
                    sceneDataPointConfigurations.Add(configuration);
                    continue;
                }

                sceneDataPointConfigurations.Add(GetNewDatapointConfiguration(sceneDataPoint.EntityId, index));
            }

            return sceneDataPointConfigurations.ToArray();
        }

        private ISceneDataPointConfiguration GetExistingDataPointConfiguration(IEnumerable<ISceneDataPointConfiguration> sceneDataPointConfigurations, int index)
        {
            // If two entries share an Index, the first one is kept.
            return sceneDataPointConfigurations.FirstOrDefault(config => config.Index == index);
        }

        /// <summary>
        /// The new entry's ParentEntityId is the data point's EntityId; it stays disabled with
        /// empty Value and Delay until the user sets it.
        /// </summary>
        private ISceneDataPointConfiguration GetNewDatapointConfiguration(string entityId, int index)
        {
            return new SceneDataPointConfiguration()
            {
                ParentEntityId = entityId,
                Enabled = false,
                Index = index,
                Value = string.Empty,
                Delay = string.Empty
            };
        }
    }
}
