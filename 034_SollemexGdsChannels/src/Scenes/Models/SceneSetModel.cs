namespace Sollemex.GdsChannels.Scenes.Models
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Sollemex.GdsChannels.Common;
  using Sollemex.GdsChannels.Common.Model;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

  /// <summary>
  /// Configuration object that describes a set of scenes and a dedicated trigger datapoint.
  /// </summary>
  public class SceneSetModel : GdsChannelModelBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SceneSetModel"/> class.
    /// </summary>
    /// <param name="idObject">
    /// The id object.
    /// </param>
    public SceneSetModel(IIdObject idObject)
      : base(idObject)
    {
      // Both constructors create the same empty collections, so DataPoints, Scenes and
      // TriggerDataPoint are never null.
      this.DataPoints = new ObservableCollection<EntityReference<IDataPointModel>>();
      this.Scenes = new List<SceneModel>();
      this.TriggerDataPoint = new EntityReference<IDataPointModel>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SceneSetModel"/> class.
    /// </summary>
    /// <param name="id">
    /// The id.
    /// </param>
    /// <param name="uri">
    /// The uri.
    /// </param>
    /// <param name="author">
    /// The author.
    /// </param>
    /// <param name="created">
    /// The created.
    /// </param>
    /// <param name="lastModified">
    /// The last modified.
    /// </param>
    public SceneSetModel(string id, System.Uri uri, string author, System.DateTime created, System.DateTime lastModified)
    : base(id, uri, author, created, lastModified)
    {
      this.DataPoints = new ObservableCollection<EntityReference<IDataPointModel>>();
      this.Scenes = new List<SceneModel>();
      this.TriggerDataPoint = new EntityReference<IDataPointModel>();
    }

    /// <summary>
    /// Gets a list of datapoints controlled by the channel set. This is basically a value range list.
    /// </summary>
    public ObservableCollection<EntityReference<IDataPointModel>> DataPoints { get; private set; }
    /// <summary>
    /// Gets the trigger which updates all channels when a scene telegram is received.
    /// </summary>
    public EntityReference<IDataPointModel> TriggerDataPoint { get; private set; }

    /// <summary>
    /// Gets the list of the scenes belonging to this scene set.
    /// </summary>
    public IList<SceneModel> Scenes { get; private set; }

    /// <summary>
    /// Only adds scenes numbered from Count + 1 up to sceneNumber; existing scenes are kept and a
    /// smaller number removes nothing. With 3 scenes, CreateScenes(5) adds scenes 4 and 5.
    /// </summary>
    public void CreateScenes(int sceneNumber)
    {
      for (int sceneIndex = this.Scenes.Count + 1; sceneIndex <= sceneNumber; sceneIndex++)
      {
        this.CreateScene(sceneIndex);
      }
    }

    /// <summary>
    /// Adds a scene.
    /// </summary>
    /// <param name="sceneIndex">
    /// Index of the scene.
    /// </param>
    public void CreateScene(int sceneIndex)
    {
      // The default name uses invariant digits, for example "Scene 4".
      SceneModel sceneModel = new SceneModel { Name = "Scene " + sceneIndex.ToString(CultureInfo.InvariantCulture), Number = sceneIndex };
      
      // One entry per data point, in the same order, so entry i of every scene refers to
      // DataPoints[i].
      foreach (EntityReference<IDataPointModel> dataPoint in this.DataPoints)
      {
        sceneModel.SceneEntries.Add(new SceneEntryModel { DataPoint = dataPoint.Object });
      }

      this.Scenes.Add(sceneModel);
    }

    public override void DeleteDataPoint(IDataPointModel dataPoint)
    {
      if (dataPoint == null)
      {
        throw new System.ArgumentNullException("dataPoint");
      }

      // Matches by reference, not by Id; only the first matching position is removed.
      var dataPointToRemove = DataPoints.FirstOrDefault(dp => dp.Object == dataPoint);

      // An unknown data point is ignored.
      if (dataPointToRemove == null)
      {
        return;
      }

      // The index is taken before removal so the scene entry at the same position can be removed;
      // this relies on every scene holding one entry per data point in DataPoints order.
      var dataPointIndex = DataPoints.IndexOf(dataPointToRemove);
      DataPoints.Remove(dataPointToRemove);
      foreach (var scene in this.Scenes)
      {
        scene.SceneEntries.RemoveAt(dataPointIndex);
      }
    }

    public void AddDataPoint(IDataPointModel newDataPoint)
    {
      if (newDataPoint == null)
      {
        throw new System.ArgumentNullException("newDataPoint");
      }

      // Appending to DataPoints and to every scene keeps entry positions aligned with DataPoints.
      this.DataPoints.Add(new EntityReference<IDataPointModel> { Object = newDataPoint });

      foreach (var scene in this.Scenes)
      {
        scene.SceneEntries.Add(new SceneEntryModel { DataPoint = newDataPoint });
      }
    }
  }
}
