/*
 * Copies scene configuration values from user data onto the matching scene sets already in the
 * project repository. Execute walks every user ISceneSetModel, and each level looks for a project
 * counterpart: the scene set by id, the data point by EntityId, the configuration by Index. Where
 * a counterpart is found, the walk descends one level. User items with no match are skipped, so
 * the merge only overwrites values and never adds entries.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Operations
{
	using System.Linq;
	using System.Threading.Tasks;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Device;
	using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
	using Selsatia.Sollemex.Universal.Extensions;

	public class SceneSetMerger : IHierarchicalProjectUserDataMerger
	{
		private readonly IProjectUserDataEntityMerger userDataEntityMerger;

		public SceneSetMerger(IProjectUserDataEntityMerger userDataEntityMerger)
		{
			this.userDataEntityMerger = userDataEntityMerger;
		}

		public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
		{
			(await userDataRepository.GetEntities<ISceneSetModel>()).ForEach(sceneSetModel =>
			{
				this.ExecuteSceneSet(repository, sceneSetModel);
			});
		}

		private void ExecuteSceneSet(IRepository repository, ISceneSetModel userSceneSet)
		{
			// A null result means the scene set is not in the project, and that user set is
			// ignored.
			var projectSceneSet = repository.GetCachedModelById<ISceneSetModel>(userSceneSet.Id.Id);
			// Because && short-circuits, UpdateUserDataModel is never called for missing sets. The
			// lambda holding the data-point walk goes to that merger, and Update runs only when
			// the merger returns true.
			if (projectSceneSet != null && this.userDataEntityMerger.UpdateUserDataModel(userSceneSet, projectSceneSet, _ =>
			{
				userSceneSet.SceneDataPoints.ForEach(userSceneDataPoint =>
				{
					this.ExecuteSceneSetDataPoints(projectSceneSet, userSceneDataPoint);
				});
			}))
			{
				repository.Update(projectSceneSet);
			}
		}

		private void ExecuteSceneSetDataPoints(ISceneSetModel projectSceneSet, ISceneDataPoint userSceneDataPoint)
		{
			// Only the first project data point with the same EntityId is updated if several share
			// it.
			var projectSceneDataPoint = projectSceneSet.SceneDataPoints.FirstOrDefault(sdpEntityId => sdpEntityId.EntityId == userSceneDataPoint.EntityId);

			if (projectSceneDataPoint != null)
			{
				userSceneDataPoint.SceneDataPointConfigurations.ForEach(userSceneDataPointConfiguration =>
				{
					ExecuteSceneDataPointConfiguration(projectSceneDataPoint, userSceneDataPointConfiguration);
				});
			}
		}

		private void ExecuteSceneDataPointConfiguration(ISceneDataPoint projectSceneDataPoint, ISceneDataPointConfiguration userSceneDataPointConfiguration)
		{
			// The configuration must match by Index and be enabled. For example, if the user Index
			// is 2 and project Index 2 is disabled, the project value stays unchanged.
			var configuration = projectSceneDataPoint.SceneDataPointConfigurations.FirstOrDefault(setting => setting.Index == userSceneDataPointConfiguration.Index && setting.Enabled);
			if (configuration != null)
			{
				configuration.Value = userSceneDataPointConfiguration.Value;
			}
		}
	}
}
