/*
 * After a timer model is parsed, resolves each of its data point references into a loaded data
 * point object, using a repository created for the call and the current project's id. CanExecute
 * accepts only timer models, and Execute casts without checking, so callers should test CanExecute
 * first.
 */
namespace Sollemex.GdsChannels.Timer
{
  using System;
  using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
  using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Types;
  using Sollemex.GdsChannels.Common;
  using Sollemex.GdsChannels.Timer.Models;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
  using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

  public class TimerPostParserProcessor : IPostParserProcessor
  {
    private readonly IRepositoryFactory repositoryFactory;

    private readonly ICurrentProjectProvider currentProjectProvider;

    public TimerPostParserProcessor(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
    {
      this.repositoryFactory = repositoryFactory;
      this.currentProjectProvider = currentProjectProvider;
    }

    public bool CanExecute(IServiceObject serviceObject)
    {
      return serviceObject is Timer.Models.TimerModel;
    }

    public void Execute(IServiceObject serviceObject)
    {
      Timer.Models.TimerModel timerModel = (Timer.Models.TimerModel)serviceObject;

      // The repository lives only for this call and is disposed once all references are resolved.
      using (IRepository repository = this.repositoryFactory.CreateRepository())
      {
        this.UpdateChannelSetModel(timerModel, repository);
      }
    }

    private static void UpdateObject<T>(EntityReference<T> entityReference, IRepository repository, IIdObject projectId) where T : IServiceObject
    {
      // A reference with a relative URI is turned into a project-scoped id and loaded; one without
      // a URI has its object cleared to default, which is null for reference types.
      if (!string.IsNullOrEmpty(entityReference.Reference.RelativeUri))
      {
        IIdObject objectId = entityReference.Reference.GetIdObject(projectId.Uri.ToString(), QualifiedName.Projects);
        entityReference.Object = (T)repository.GetById<IDataPointModel>(objectId);
      }
      else
      {
        entityReference.Object = default(T);
      }
    }

    private void UpdateChannelSetModel(TimerModel model, IRepository repository)
    {
      IIdObject projectId = this.currentProjectProvider.GetCurrentProjectId();

      // Project may be deleted
      if (projectId == null)
      {
        // References stay as parsed when there is no current project.
        return;
      }

      foreach (DataPointValueModel dataPointValueModel in model.DataPoints)
      {
        // Each entry's reference is updated in place, so the model itself ends up carrying the
        // loaded objects.
        UpdateObject(dataPointValueModel.DataPoint, repository, projectId);
      }
    }
  }
}
