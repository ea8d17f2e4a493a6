/*
 * Specialises the base building zoom tile provider for scenes. Both the match test and the
 * configurable test delegate to AssistantSceneConfigurationStep.IsConfigurable, so only function
 * models with the scene URN and channel type id are found.
 */
using System;
using System.Windows;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
  internal class NextSceneProvider : NextBuildingZoomTileProviderBase, INextSceneProvider
  {
    public NextSceneProvider(
      IOrderedCollectionProvider orderedCollectionsService,
      Lazy<IBuildingFactory> buildingFactory,
      IRepositoryFactory repositoryFactory) :
      base(orderedCollectionsService, buildingFactory, repositoryFactory)
    {
    }

    /// <summary>
    /// The match test is the same as the configurable test, so any scene function qualifies as the
    /// next tile.
    /// </summary>
    protected override bool IsMatch(IServiceObject selectedItem) => IsConfigurable(selectedItem);

    protected override bool IsConfigurable(IServiceObject serviceObject)
    {
      return AssistantSceneConfigurationStep.IsConfigurable(serviceObject);
    }
  }
}
