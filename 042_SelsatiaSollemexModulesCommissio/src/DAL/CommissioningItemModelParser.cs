/*
 * Converts a commissioning item between its XML form and an ICommissioningItemModel, with the
 * embedded device handled by the device's own parser. Create lifts the Device node into a separate
 * syndication item, has the registration pick a parser for it, builds the model around the
 * resulting device and lets the base Parse fill in the rest. InternalParse reads the last download
 * date, the commissioning action and the key/value parameters, and refreshes the already attached
 * device in place. Serialize runs the other way: it writes the shared data, swaps in the device
 * XML produced by the device parser, then writes the date, the action and one Parameter element
 * per dictionary entry.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Models;

using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Selsatia.Sollemex.Modules.Commissioning.DAL
{
  public class CommissioningItemModelParser : EntityParserBase, IEntityParser
  {
    /// <summary>
    /// Registry of entity parsers; every read or write of the nested device goes through it.
    /// </summary>
    private readonly IParserRegistration entityParserCollection;

    public CommissioningItemModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
    IParserRegistration entityParserCollection,
    ITemplateFetcher templateFetcher)
    : base(xmlInterpreterCreator, templateFetcher)
    {
      this.entityParserCollection = entityParserCollection;
    }

    /// <summary>
    /// Returns the category of the commissioning item.
    /// </summary>
    public override EntityType Category
    {
      get { return EntityType.CommissioningItem; }
    }

    public static SimpleSyndicationItem CreateSyndicationItemFromDeviceNode(IXmlInterpreter xmlInterpreter)
    {
      // A document without a Device node yields null, so callers must check the result.
      if (xmlInterpreter.HasNode("Device"))
      {
        var device = new SimpleSyndicationItem
        {
          Content = xmlInterpreter.GetNode("Device")
        };

        // The Device/EntityId value becomes the id of the device syndication item.
        var id = xmlInterpreter.GetAggregatedNode("Device", "EntityId").Value;
        var idObject = new IdObject(new Uri(string.Empty, UriKind.Relative), id);

        device.Id = idObject;
        device.Category = EntityType.Device;

        return device;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Creates a new item model. The syndication item has to contain the xml markup of the given entity.
    /// </summary>
    /// <param name="syndicationItem">Syndication item which contains the escaped xml.</param>
    /// <returns>The commissioning item model parsed from the syndication item.</returns>
    public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
    {
      var xmlInterpreter = CreateXmlInterpreter(syndicationItem.Content);

      var deviceSyndicationItem = CreateSyndicationItemFromDeviceNode(xmlInterpreter);
      // The parser is chosen from the Device category and the raw Device XML.
      var parser = entityParserCollection.GetSuitableParser(deviceSyndicationItem.Category, deviceSyndicationItem.Content);
      var device = (IDeviceModel)parser.Create(deviceSyndicationItem);

    // The model starts with CommissioningActionType.NotSet; Parse then sets the action read from
    // the XML.
    var commissioningItemModel = new CommissioningItemModel(syndicationItem.Id, device, CommissioningActionType.NotSet);

      Parse(commissioningItemModel, syndicationItem);

      return commissioningItemModel;
    }

    /// <summary>
    /// Serializes a commissioning item into xml format.
    /// </summary>
    /// <param name="model">The model which should be serialized.</param>
    /// <returns>The xml element that is serialized.</returns>
    public override XNode Serialize(IServiceObject model)
    {
      // Throws InvalidCastException if the model is not an ICommissioningItemModel.
      var commissioningItemModel = (ICommissioningItemModel)model;

      // Serialize shared data
      var xmlInterpreter = BeginSerialize(model);
      xmlInterpreter.SetNode("EntityName", "commissioningItem");

      var operandModel = entityParserCollection.GetParserByModel(commissioningItemModel.Device);
      // The device parser writes a full Atom entry, and only its content/Device element is kept.
      var operand = operandModel.SerializeToAtom(commissioningItemModel.Device).Element(XmlNamespace.Atom + "content").Element(XmlNamespace.Configuration + "Device");

      // The template's Device node is swapped for the device XML so the device keeps the layout
      // its own parser defines.
      xmlInterpreter.GetNode("Device").ReplaceWith(operand);

      xmlInterpreter.SetNodeAsDateTime("LastDownload", commissioningItemModel.LastDownload);
      xmlInterpreter.SetCustomTypeNode("CommissioningAction", commissioningItemModel.CommissioningAction);

      // Parameters are appended under the existing Parameters node, one element per key.
      SerializeCommissioningParameters(xmlInterpreter, commissioningItemModel.Parameters);

      return xmlInterpreter.XmlFile;
    }

    /// <summary>
    /// Reads the data of the xml file into the commissioning item.
    /// </summary>
    /// <param name="serviceObject">The commissioning item to fill.</param>
    protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
    {
      var commissioningItemModel = (ICommissioningItemModel)serviceObject;

      var defaultDate = default(DateTime);

      var lastDownloadDate = xmlInterpreter.GetCustomTypeValue<DateTime>("LastDownload");

      // A LastDownload equal to default(DateTime) leaves the model's value as it was; any other
      // value is stored as UTC.
      if (lastDownloadDate != defaultDate)
      {
        commissioningItemModel.LastDownload = lastDownloadDate.ToUniversalTime();
      }

      var deviceSyndicationItem = CreateSyndicationItemFromDeviceNode(xmlInterpreter);

      if (deviceSyndicationItem != null)
      {
        // The device already on the model is updated in place instead of being replaced, so
        // existing references to it stay valid.
        var entityParser = entityParserCollection.GetParserByModel(commissioningItemModel.Device);
        entityParser.UpdateWithoutNotifcation(commissioningItemModel.Device, deviceSyndicationItem);
        // Notification comes after the silent update, so listeners see the device only once it is
        // fully updated.
        entityParser.NotifyProperties(commissioningItemModel.Device);
      }

      commissioningItemModel.CommissioningAction = xmlInterpreter.GetCustomTypeValue<CommissioningActionType>("CommissioningAction");

      // Every Parameters node is read, and all their pairs go into one dictionary.
      List<XElement> parameterElementList = xmlInterpreter.GetNodes("Parameters").ToList();
      Dictionary<string, string> commissioningParameters = new Dictionary<string, string>();

      if (parameterElementList.Any())
      {
        foreach (var parameterElement in parameterElementList)
        {
          this.ParseParametersAndAddToDict(parameterElement, commissioningParameters);
        }
      }

      // The dictionary always replaces the old one, so a document with no parameters leaves an
      // empty dictionary.
      commissioningItemModel.Parameters = commissioningParameters;
    }

    /// <summary>
    /// Raises change notifications for the four properties that InternalParse can change.
    /// </summary>
    protected override void UpdateProperties(IServiceObject serviceObject)
    {
      var model = (ICommissioningItemModel)serviceObject;

      model.NotifyProperty(() => model.Device);
      model.NotifyProperty(() => model.CommissioningAction);
    model.NotifyProperty(() => model.LastDownload);
    model.NotifyProperty(() => model.Parameters);
  }

    private void ParseParametersAndAddToDict(XElement parameterElement, Dictionary<string, string> dict)
    {
      foreach (var parameter in parameterElement.Elements())
      {
        // Only child elements named Parameter (any namespace) that have child elements count;
        // empty or differently named elements are skipped.
        if (parameter.HasElements && parameter.Name.LocalName == "Parameter")
        {
          var parameterNode = parameter.Element("Key");
          var parameterValue = string.Empty;
          var parameterKey = string.Empty;
          bool addParameterToList = true;

          // A Parameter without a Key is dropped; one with a Key but no Value is stored with an
          // empty string. For example, Key "a" with no Value gives the entry "a" → "".
          if (parameterNode != null)
          {
            parameterKey = parameterNode.Value;
            parameterNode = parameter.Element("Value");

            if (parameterNode != null)
            {
              parameterValue = parameterNode.Value;
            }
          }
          else
          {
            addParameterToList = false;
          }

          if (addParameterToList)
          {
            // A key that appears twice across all Parameters nodes makes Dictionary.Add throw
            // ArgumentException.
            dict.Add(parameterKey, parameterValue); 
          }
        }
      }
    }

    private static void SerializeCommissioningParameters(IXmlInterpreter xmlInterpreter, Dictionary<string, string> commissioningParameters)
    {
      var parametersNode = xmlInterpreter.GetNode("Parameters");

      foreach (var parameterKey in commissioningParameters.Keys)
      {
        // Parameter is written in the Configuration namespace, but Key and Value have no
        // namespace, which matches the namespace-free lookups in ParseParametersAndAddToDict.
        XElement parameter = new XElement(XmlNamespace.Configuration + "Parameter", new XElement("Key", parameterKey));
        parameter.Add(new XElement("Value", commissioningParameters[parameterKey]));

        parametersNode.Add(parameter);
      }
    }
  }
}
