/*
 * Resolves localized text for a package parameter property by looking up a key built from the
 * parameter id and the property name in a dictionary that a derived class supplies. The derived
 * class's resource manager serves as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Resources;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Parameter
{
  public abstract class ParameterResourceProviderBase : IParameterResourceProvider
  {
    /// <summary>
    /// Example: the id 'Speed' and the property Name give the key 'Speed:Name'.
    /// </summary>
    private static readonly Func<string, string, string> ResourceKeyTemplate = (parameterId, propertyName) => $"{parameterId}:{propertyName}";

    protected abstract ResourceManager ResourceManager { get; }

    protected abstract IDictionary<string, string> ParameterResources { get; }

    public bool ContainsResource<TParameter, TProperty>(string parameterId, Expression<Func<TParameter, TProperty>> property)
      where TParameter : class, IPackageParameterModelBase
    {
      var resourceKey = CreateResourceKey(parameterId, property);
      // Only the dictionary is checked, so text that only the resource manager could supply is
      // reported as absent.
      return resourceKey != null && ParameterResources.ContainsKey(resourceKey);
    }

    public string GetResource<TParameter, TProperty>(string parameterId, Expression<Func<TParameter, TProperty>> property)
      where TParameter : class, IPackageParameterModelBase
    {
      var resourceKey = CreateResourceKey(parameterId, property);

      if (resourceKey != null && ParameterResources.ContainsKey(resourceKey))
      {
        var parameterResource = ParameterResources[resourceKey];

        if (parameterResource != null)
        {
          return parameterResource;
        }
      }

      // The fallback looks up the bare parameter id, not the composite key, and is also used when
      // the dictionary holds null for the key.
      return ResourceManager.GetString(parameterId);
    }

    private string CreateResourceKey<TParameter, TProperty>(string parameterId, Expression<Func<TParameter, TProperty>> property)
      where TParameter : class, IPackageParameterModelBase
    {
      var propertyName = GetPropertyName(property);

      // A missing or dotted name makes the key the bare parameter id.
      if (propertyName == null || propertyName.IndexOf('.', 0) >= 0) return parameterId;

      return ResourceKeyTemplate(parameterId, propertyName);
    }

    private string GetPropertyName<TParameter, TProperty>(Expression<Func<TParameter, TProperty>> property)
      where TParameter : class, IPackageParameterModelBase
    {
      var propertyString = property.Body.ToString();

      if (propertyString == null) return string.Empty;

      var indexOfLastDot = propertyString.LastIndexOf('.');

      // For "p.Name" or "param.Name" the result is "Name"; a body without a dot is returned
      // whole.
      return indexOfLastDot < 0 ? propertyString : propertyString.Substring(indexOfLastDot + 1);
    }
  }
}
