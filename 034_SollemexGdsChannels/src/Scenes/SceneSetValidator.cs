/*
 * Validates stored scene sets. Each set with a real channel identifier is checked for missing data
 * points, scenes, data point objects and values, and then the channel identifiers are checked for
 * duplicates. Errors are collected through SetError, so one set can report several problems and
 * validation goes on after each one.
 */
namespace Sollemex.GdsChannels.Scenes
{
  using System;
  using System.Globalization;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Sollemex.GdsChannels.Common;
  using Sollemex.GdsChannels.Properties;
  using Sollemex.GdsChannels.Scenes.Models;

  /// <summary>
  /// Provides a validator for scene configuration items.
  /// </summary>
  public class SceneSetValidator : GdsChannelValidatorBase
  {
    public SceneSetValidator(
      IGdsChannelRepositoryService gdsChannelRepositoryService,
      INavigationRequestCreator navigationRequestCreator,
      ICurrentProjectProvider currentProjectProvider)
        : base(gdsChannelRepositoryService, navigationRequestCreator, currentProjectProvider, "SceneSetContainer", "SceneSet")
    {
    }

    /// <summary>
    /// Performs the scene configuration validation.
    /// </summary>
    protected override void InternalValidate()
    {
      // The listing is disposable and is enumerated twice, so both passes must run inside this
      // using block.
      using (var sceneSetListing = GdsChannelRepositoryService.RetrieveSceneSets())
      {
        // Sets whose identifier is null, empty or the Guid.Empty text are not validated one by
        // one.
        foreach (var sceneSet in sceneSetListing.Where(sceneSet => !string.IsNullOrEmpty(sceneSet.ChannelIdentifier) && sceneSet.ChannelIdentifier != Guid.Empty.ToString()))
        {
          this.ValidateSceneSet(sceneSet);
        }

        // The uniqueness check drops only the Guid.Empty form, so null or empty identifiers are
        // still passed to it.
        this.ValidateUniqueChannels(sceneSetListing.Where(s => s.ChannelIdentifier != Guid.Empty.ToString()).Select(sceneSet => sceneSet.ChannelIdentifier).ToList(), "SceneSetManagement", Resources.ValidationTwoManySceneSets);
      }
    }

    /// <summary>
    /// Checks the validity of a single scene set.
    /// </summary>
    /// <param name="sceneSet">
    /// The scene set.
    /// </param>
    private void ValidateSceneSet(SceneSetModel sceneSet)
    {
      if (sceneSet.DataPoints.Count == 0)
      {
        this.SetError(sceneSet.Name, sceneSet.Id.Id, string.Format(CultureInfo.CurrentUICulture, Resources.ValidationNoDataPoints, sceneSet.Name));
      }

      if (sceneSet.Scenes.Count == 0)
      {
        this.SetError(sceneSet.Name, sceneSet.Id.Id, string.Format(CultureInfo.CurrentUICulture, Resources.ValidationNoScenes, sceneSet.Name));
      }

      for (var index = 0; index < sceneSet.DataPoints.Count; index++)
      {
        if (sceneSet.DataPoints[index].Object == null)
        {
          // index + 1 makes the message one-based: a null Object at DataPoints[0] is reported as
          // entry 1.
          this.SetError(sceneSet.Name, sceneSet.Id.Id, string.Format(CultureInfo.CurrentUICulture, Resources.ValidationEntryWithoutDataPoint, index + 1, sceneSet.Name));
        }
      }

      foreach (var scene in sceneSet.Scenes)
      {
        foreach (var sceneEntry in scene.SceneEntries)
        {
          // Inactive entries need no value; only null counts as missing, so an empty string
          // passes.
          if (sceneEntry.IsActive && sceneEntry.Value == null)
          {
            // An entry without a data point is named as "---" in the message.
            this.SetError(sceneSet.Name, sceneSet.Id.Id, string.Format(CultureInfo.CurrentUICulture, Resources.ValidationNoValueInEntry, scene.Number, sceneEntry.DataPoint != null ? sceneEntry.DataPoint.EntityName : "---", sceneSet.Name));
          }
        }
      }
    }
  }
}
