using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Model;
using System.Xml;
using System.Reflection;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
using EntityModelBase = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.EntityModelBase;

namespace Sollemex.VisuModule.Editor.Utility
{
  /// <summary>
  /// Maps each public property of TModel, except Author, Created and LastModified, to the template
  /// node with the same name, in both directions.
  /// </summary>
  public class GenericEntityParser<TModel> : EntityParserBase, IEntityParser
    where TModel : EntityModelBase, IEntityParserEnabled
  {
    List<PropertyInfo> modelProperties;
    private List<string> excludedProperties;
    private EntityType? category;


    public GenericEntityParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
      : base(xmlInterpreterCreator, templateFetcher)
    {
      // The property list is built once per parser instance, so properties added to TModel later
      // are picked up only by new instances.
      InitializeParser();
    }

    /// <summary>
    /// The entity type TModel reports; read once from a model built without an id.
    /// </summary>
    public override EntityType Category
    {
      get
      {
        if (category == null)
        {
          category = ((TModel)Activator.CreateInstance(typeof(TModel), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null }, null)).EntityType;
        }

        return category.Value;
      }
    }

    public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
    {
      // TModel must have a public constructor taking the id object from the feed entry, or
      // Activator throws MissingMethodException.
      var model = (TModel)Activator.CreateInstance(typeof(TModel), syndicationItem.Id);
      Parse(model, syndicationItem);
      return model;
    }

    public override XNode Serialize(IServiceObject model)
    {
      var entityModel = model as TModel;

      // Rejects both a null model and a model of another type, since the cast yields null for
      // either.
      Guard.IsNull(entityModel);

      var template = TemplateFetcher.GetTemplate(entityModel.EntityType);

      Guard.IsNull(template);
      // The fetched template becomes the interpreter's working document, so every node set
      // below is written into it and it is returned.
      var xmlInterpreter = CreateXmlInterpreter(template);

      modelProperties.ForEach(m =>
      {
        var node = xmlInterpreter.GetAggregatedNode(m.Name);
        // Properties without a matching node in the template are skipped silently.
        if (node != null)
        {
          if(IsNilable(m))
          {
            xmlInterpreter.SetNilableNode(m.Name, GetString(m.GetValue(entityModel, null)));
          }
          else
          {
            xmlInterpreter.SetNode(m.Name, GetString(m.GetValue(entityModel, null)));
          }
        }
      });

     return xmlInterpreter.XmlFile;
    }

    protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
    {
      var entityModel = model as TModel;
      Guard.IsNull(entityModel, "The visu model is null. Can't run the internal parse");

      modelProperties.ForEach(m =>
      {
        var node = xmlInterpreter.GetAggregatedNode(m.Name);
        if (node != null)
        {
          // Conversion runs per property, so one unparsable node value stops the loop with the
          // earlier properties already set.
          m.SetValue(entityModel, GetValue(m.PropertyType,node.Value));
        }
      });
    }

    protected override void UpdateProperties(IServiceObject model)
    {
      var baseModel = (ModelBase)model;
      // Raised for every mapped property, including ones whose node was missing, so bindings
      // refresh all of them.
      modelProperties.ForEach(m =>
      {
        baseModel.RaisePropertyChanged(m.Name);
      });
    }


    /// <summary>
    /// Check if the value of the property is nilable.
    /// </summary>
    /// <param name="info">The <see cref="System.Reflection.PropertyInfo"/> of the property.</param>
    private bool IsNilable(PropertyInfo info)
    {
      return IsNilable(info.PropertyType);
    }

    /// <summary>
    /// Manual check for INullable.
    /// </summary>
    /// <param name="propertyType">The property type to checked.</param>
    private bool IsNilable(Type propertyType)
    {
      // Matched by type name text, so any type whose full name contains "INullable" takes the
      // nilable path.
      if(propertyType.FullName.Contains("INullable"))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Convert the value of the model into its saved string form.
    /// </summary>
    /// <param name="value">The original value of the model.</param>
    private string GetString(object value)
    {
      // Null is written as an empty node text, which GetValue reads back as empty rather than null
      // for non-nilable strings.
      if (value == null)
      {
        return string.Empty;
      }

      switch (value.GetType().FullName)
      {
        case "System.Boolean":
          // Booleans are written as XML "true"/"false" instead of the culture-dependent
          // "True"/"False" from ToString.
          value = XmlConvert.ToString((bool)value);
          break;
        case "System.DateTime":
          value = XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Utc);
          break;
      }

      return value.ToString();
    }

    /// <summary>
    /// Convert the saved value into the real value.
    /// </summary>
    /// <param name="propertyType">The property type to check for correct conversation.</param>
    /// <param name="value">The saved value.</param>
    private object GetValue(Type propertyType, string value)
    {
      if(IsNilable(propertyType))
      {
        return GetValueForNullable(propertyType, value);
      }

      if(propertyType.IsEnum)
      {
        TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
        return converter.ConvertFrom(value);        
      }

      switch (propertyType.FullName)
      {
        case "System.Int16":
          return Convert.ToInt16(value);
        case "System.Int32":
          return Convert.ToInt32(value);
        case "System.Boolean":
          return Convert.ToBoolean(value);
        case "System.DateTime":
          // An empty date reads as the current UTC time, so a round trip of an unset date stores
          // "now".
          return !string.IsNullOrEmpty(value) ? XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc) : DateTime.UtcNow;
        case "System.Guid":
          return new Guid(value);
        case "Selsatia.Sollemex.Universal.Interfaces.IIdObject":
          return !string.IsNullOrEmpty(value) ? new IdObject(value) : null; 
        default:
          return value;
      }
    }

    /// <summary>
    /// Convert the saved value into the real value (nilable values)
    /// </summary>
    /// <param name="propertyType">The property type to check for correct conversation.</param>
    /// <param name="value">The saved value.</param>
    private object GetValueForNullable(Type propertyType, string value)
    {
      // Empty or null text means no value for nilable properties, whatever the target type.
      if(string.IsNullOrEmpty(value))
      {
        return null;
      }

      if(propertyType.FullName.Contains("System.Int"))
      {
        return Convert.ToInt32(value);
      }

      if (propertyType.FullName.Contains("System.Boolean"))
      {
        return Convert.ToBoolean(value);
      }

      if (propertyType.FullName.Contains("System.DateTime"))
      {
        return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc);
      }

      if (propertyType.FullName.Contains("System.Guid"))
      {
        return Guid.Empty;
      }

      return value;
    }


    /// <summary>
    /// Get all properties of the <see cref="TModel"/> and exclude some properties.
    /// </summary>
    private void InitializeParser()
    {
      // These names are excluded from both reading and writing, so their template nodes are left
      // as the template has them.
      excludedProperties = new List<string>() { "Author", "Created", "LastModified"};
      var properties = typeof (TModel).GetProperties().ToList();
      modelProperties = properties.FindAll(m => !excludedProperties.Contains(m.Name));
    }
  }
}
