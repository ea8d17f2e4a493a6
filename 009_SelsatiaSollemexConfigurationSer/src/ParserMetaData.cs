/*
 * Collects parser metadata that a dictionary supplies under the keys "Model", "Category" and
 * "Interface", copying each entry into a typed property only when the key is present and its value
 * has the expected type.
 */
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
  public class ParserMetaData
  {
    public ParserMetaData(IDictionary<string, object> modelIdentifier)
    {
      // A null dictionary, an absent key or a value of another type leaves that property at its
      // default instead of throwing.
      if (modelIdentifier != null && modelIdentifier.ContainsKey("Model") && modelIdentifier["Model"] is Type)
      {
        this.Model = modelIdentifier["Model"] as Type;
      }

      if (modelIdentifier != null && modelIdentifier.ContainsKey("Category") &&
        modelIdentifier["Category"] is EntityType)
      {
        this.Category = (EntityType)modelIdentifier["Category"];
      }

      if (modelIdentifier != null && modelIdentifier.ContainsKey("Interface") && modelIdentifier["Interface"] is Type)
      {
        this.Interface = modelIdentifier["Interface"] as Type;
      }
    }

    public EntityType Category { get; set; }

    public Type Model { get; set; }

    public Type Interface { get; set; }
  }
}
