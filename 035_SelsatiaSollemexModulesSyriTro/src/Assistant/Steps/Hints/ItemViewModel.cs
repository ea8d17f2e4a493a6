/*
 * Display item for one entity in the hint lists. It exposes the entity's id and lazily computes a
 * label and an icon resource key once, on first read. GetModel lets callers cast the wrapped model
 * to a more specific interface.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
  internal class ItemViewModel : NotifyBindableBase, IViewModel
  {
    private readonly IEntityModel model;
    private readonly ILocationService locationService;

    private readonly Lazy<string> text;
    private readonly Lazy<string> icon;

    public ItemViewModel(
      IEntityModel model,
      ILocationService locationService,
      IVisualizationIconResolver iconResolver)
    {
      this.model = model;
      this.locationService = locationService;

      text = CreateName();
      // When the model is not an IVisualizationElementHostModel, GetModel returns null and the
      // resolver receives a null icon id.
      icon = new Lazy<string>(() => iconResolver.GetIconResourceKey(GetModel<IVisualizationElementHostModel>()?.IconId));
    }

    public string Text => text.Value;

    public IIdObject Id => model.Id;

    public string Icon => icon.Value;

    public T GetModel<T>() where T : class
    {
      // Returns null rather than throwing when the model does not implement T.
      return model as T;
    }

    private Lazy<string> CreateName()
    {
      // For an entity named Lamp whose location lookup returns Kitchen, the text is "Lamp
      // (Kitchen)". When no location is found, it is "Lamp ()".
      return new Lazy<string>(() => $"{model.EntityName} ({locationService.GetLocation(model, 1)?.EntityName})");
    }
  }
}
