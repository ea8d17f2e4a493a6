/*
 * Keeps a channel's displayed name aligned with its device package names. Register starts two
 * factory loads: the origin default name is stored silently, while the localized default name is
 * stored and triggers UpdateResult. A static observer on the channel's EntityName also triggers
 * UpdateResult on renames. UpdateResult asks the factory to choose between the localized default
 * and the entity name, and forwards the result to onLoaded. The two Match methods then classify a
 * proposed new name against both stored package names.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using System;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  public class LocalizationOriginsLoader : Loader, ILocalizationOriginsLoader
  {
    private IChannelModel channelModel;
    private Action<string> onLoaded;
    private string localizedDefaultName;
    private string originDefaultName;

    public LocalizationOriginsLoader(IEntityLocalizerFactory localizerFactory) : base(localizerFactory)
    {
    }

    public string OriginDefaultName => originDefaultName;

    public LocalizationOriginsLoader Load(IChannelModel model)
    {
      channelModel = model;
      return this;
    }

    public LocalizationOriginsLoader OnLoadedAndNameChangedUpdate(Action<string> onLocalizationThreadCompleted)
    {
      onLoaded = onLocalizationThreadCompleted;
      return this;
    }

    /// <summary>
    /// Load and OnLoadedAndNameChangedUpdate must run first; UpdateResult calls onLoaded without a
    /// null check.
    /// </summary>
    public Loader Register(IWeakEventListenerHost eventListenerHost)
    {
      EntityLocalizerFactory.Create(channelModel, value => { originDefaultName = value; }, ldv =>
      {
        localizedDefaultName = ldv;
        UpdateResult();
      }, eventListenerHost);

      var entityNameObserver = PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.EntityName, _ => UpdateResult());
      entityNameObserver.Register(eventListenerHost);

      return this;
    }

    /// <summary>
    /// True when the new name is one of the package names but the channel currently carries a
    /// different name. Example: origin "Ch1", localized "K1", entity "Kitchen"; "K1" gives true,
    /// and it gives false once the entity is "Ch1" again.
    /// </summary>
    public bool MatchesDevicePackageValue(string newName)
    {
      return (newName.Equals(originDefaultName, StringComparison.Ordinal) || newName.Equals(localizedDefaultName, StringComparison.Ordinal)) &&
             !channelModel.EntityName.Equals(originDefaultName, StringComparison.Ordinal);
    }

    /// <summary>
    /// True only for a name that differs from both package names and from the current entity name.
    /// </summary>
    public bool DoesNotMatchDevicePackageName(string newName)
    {
      return
        !newName.Equals(originDefaultName, StringComparison.Ordinal) &&
        !newName.Equals(localizedDefaultName, StringComparison.Ordinal) &&
        !channelModel.EntityName.Equals(newName, StringComparison.Ordinal);
    }

    /// <summary>
    /// Until the origin name has loaded it is null, so the ordinal check fails and the entity name
    /// is reported.
    /// </summary>
    private void UpdateResult()
    {
      var localizedValue = EntityLocalizerFactory.GetLocalizedValueOrEntityName(channelModel,
        originDefaultName, localizedDefaultName);

      onLoaded(localizedValue);
    }
  }
}
