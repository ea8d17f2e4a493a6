/*
 * Holds an entity together with its current localized display name, which starts as the entity's
 * name and changes through UpdateResult. PropertyChanged is raised only when the new string
 * differs from the stored one. CreateLocalizationObject stores the loader whose callback is
 * expected to supply that value.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  /// <summary>
  /// The internal behavior expects the ValueChangedHandler to complete the localized value.
  /// </summary>
  internal class LocalizerMapping : INotifyPropertyChanged
  {
    private string localizedResult;

    public LocalizerMapping(IEntityModel namedEntity)
    {
      this.NamedEntity = namedEntity;
      this.LocalizedResult = NamedEntity.EntityName;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IEntityModel NamedEntity { get; }
    public Loader ValueChangedHandler { get; private set; }

    public string LocalizedResult
    {
      get
      {
        return localizedResult;
      }
      set
      {
        // String equality is ordinal, so a case-only change still counts as a change and raises
        // the event.
        if (value == localizedResult)
        {
          return;
        }

        localizedResult = value;
        OnPropertyChanged(nameof(LocalizedResult));
      }
    }

    /// <summary>
    /// Defines the associated <see cref="ValueChangedHandler"/> to later use the Callback result.
    /// </summary>
    public void CreateLocalizationObject(Loader entitylocalizationTask, IWeakEventListenerHost host)
    {
      this.ValueChangedHandler = entitylocalizationTask;
    }

    /// <summary>
    /// Meant as the callback target for a loader's result, routing the value through the
    /// change-checking setter.
    /// </summary>
    public void UpdateResult(string newValue)
    {
      this.LocalizedResult = newValue;
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
