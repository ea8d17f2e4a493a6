/*
 * Watches one entity's EntityName and passes every new value to a callback. Observe and
 * OnEntityNameChanged must be called before Register, which builds the property observer from the
 * fields they set.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using System;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  public class EntityNameObserver : Loader
  {
    private IEntityModel namedEntity;
    private Action<string> updateResult;

    public EntityNameObserver(IEntityLocalizerFactory localizerFactory) : base(localizerFactory)
    {
    }

    public EntityNameObserver Observe(IEntityModel namedEntity)
    {
      this.namedEntity = namedEntity;
      return this;
    }

    public EntityNameObserver OnEntityNameChanged(Action<string> updateResult)
    {
      this.updateResult = updateResult;
      return this;
    }

    public Loader Register(IWeakEventListenerHost host)
    {      
      // Lambdas read the fields when the observer fires, so the values set before Register are the
      // ones used.
      var entityNameObserver = PropertyObserverFactory.CreateStatic(namedEntity, () => namedEntity.EntityName, updatedModel => updateResult(updatedModel.EntityName));
      entityNameObserver.Register(host);

      return this;
    }
  }
}
