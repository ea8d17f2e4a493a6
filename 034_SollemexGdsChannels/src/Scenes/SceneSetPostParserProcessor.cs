/*
 * After parsing, resolves a scene set's data point and trigger references against the current
 * project's repository. Each resolved data point is copied into every scene's entry at the same
 * index. When the "ManualScenes" toggle is off, any data points that did not resolve are removed
 * together with their entries. CanExecute limits processing to SceneSetModel instances, and
 * Execute holds one repository open for the whole update.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Scenes.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels.Scenes
{
	public class SceneSetPostParserProcessor : IPostParserProcessor
	{
		private readonly IRepositoryFactory repositoryFactory;

		private readonly ICurrentProjectProvider currentProjectProvider;

		public SceneSetPostParserProcessor(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
		{
			this.repositoryFactory = repositoryFactory;
			this.currentProjectProvider = currentProjectProvider;
		}

		public bool CanExecute(IServiceObject serviceObject)
		{
			return serviceObject is SceneSetModel;
		}

		public void Execute(IServiceObject serviceObject)
		{
			// A direct cast, so calling Execute on an object that CanExecute rejects throws
			// InvalidCastException.
			SceneSetModel sceneSetModel = (SceneSetModel)serviceObject;
			using (IRepository repository = repositoryFactory.CreateRepository())
			{
				UpdateSceneSetModel(sceneSetModel, repository);
			}
		}

		private static void UpdateObject<T>(EntityReference<T> entityReference, IRepository repository, IIdObject projectId) where T : IServiceObject
		{
			// A null or empty relative URI means there is no reference, so the object is reset to
			// default(T).
			if (!string.IsNullOrEmpty(entityReference.Reference.RelativeUri))
			{
				// The id combines the current project's URI with the reference under the Projects
				// qualified name.
				var id = entityReference.Reference.GetIdObject(projectId.Uri.ToString(), QualifiedName.Projects);
				entityReference.Object = (T)(object)repository.GetById<IDataPointModel>(id);

			}
			else
			{
				entityReference.Object = default(T);
			}
		}

		private void UpdateSceneSetModel(SceneSetModel model, IRepository repository)
		{
			IIdObject projectId = currentProjectProvider.GetCurrentProjectId();
			// With no current project the model is left exactly as parsed.
			if (projectId == null)
			{
				return;
			}

			var nullDpIndexes = new List<int>();

			// Index i pairs DataPoints[i] with SceneEntries[i] of every scene, so each scene needs
			// at least as many entries as there are data points.
			for (int i = 0; i < model.DataPoints.Count; i++)
			{
				UpdateObject(model.DataPoints[i], repository, projectId);
				foreach (var scene in model.Scenes)
				{
					scene.SceneEntries[i].DataPoint = model.DataPoints[i].Object;
				}

				if (model.DataPoints[i].Object == null)
				{
					nullDpIndexes.Add(i);
				}
			}

			if (!FeatureToggle.Instance["ManualScenes"])
			{
				// Removal runs from the highest index down, so earlier positions stay valid: with
				// nulls at [1, 3], index 3 is removed before index 1.
				for (int i = nullDpIndexes.Count - 1; i >= 0; i--)
				{
					model.DataPoints.RemoveAt(nullDpIndexes[i]);
					foreach (var scene in model.Scenes)
					{
						scene.SceneEntries.RemoveAt(nullDpIndexes[i]);
					}
				}
			}

			// The trigger is resolved last and is never removed, even when it resolves to null.
			UpdateObject(model.TriggerDataPoint, repository, projectId);
		}
	}
}
