/*
 * Extension methods that read and write the parts of Atom syndication items this client relies on:
 * the id and link that make up an IdObject, the ETag extension element, the first category as an
 * EntityType, and XML content. The Set methods change the item in place and return it, so calls
 * can be chained.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public static class SyndicationItemExtensions
  {
    #region Constants

    /// <summary>
    /// Link relations accepted as an item's address. The first link whose rel is any of these wins,
    /// in the item's link order rather than this array's order.
    /// </summary>
    private static readonly string[] RelationshipTypes = new[] { "edit", "self", "alternate" };

    #endregion

    #region Public Methods and Operators

    public static IdObject CreateIdObject(this SyndicationItem element)
    {
      var href = element.Links.FirstOrDefault(l => RelationshipTypes.Contains(l.RelationshipType));
      if (href != null)
      {
        return new IdObject(href.Uri, element.Id);
      }

      // An item with no matching link yields null, whereas GetUrl throws InvalidOperationException
      // in the same case.
      return null;
    }

    public static IdObject CreateIdObject(this SyndicationFeed element, Uri uri)
    {
      return new IdObject(uri, element.Id);
    }

    public static Uri GetUrl(this SyndicationItem element)
    {
      return element.Links.First(l => RelationshipTypes.Contains(l.RelationshipType)).Uri;
    }

    public static string GetETag(this SyndicationItem element)
    {
      // Reads etag elements in the configuration namespace; when none is present, the result is
      // null.
      return
        element.ElementExtensions.ReadElementExtensions<string>(XmlConstants.Etag, XmlNamespace.Configuration.NamespaceName)
          .FirstOrDefault();
    }

    public static EntityType GetCategory(this SyndicationItem element)
    {
      if (element == null)
      {
        return EntityType.Undefined;
      }

      // Only the first category counts; later ones are ignored.
      var category = element.Categories.FirstOrDefault();

      if (category == null)
      {
        return EntityType.Undefined;
      }

      // "category.file" is mapped to EntityType.File by renaming the category object itself, so
      // the item is changed as a side effect.
      if (category.Name == "category.file")
      {
        category.Name = EntityType.File.ToString();
      }

      if (CanParseCategory(category))
      {
        return ParseCategory(category);
      }

      return EntityType.Undefined;
    }

    public static SyndicationItem SetIdObject(this SyndicationItem item, IIdObject idObject)
    {
      item.Id = idObject.Id;
      // Adds a link rather than replacing one. Repeated calls leave several self links, and
      // CreateIdObject uses whichever matching link comes first.
      item.Links.Add(new SyndicationLink(idObject.Uri) { RelationshipType = "self" });
      return item;
    }

    public static SyndicationItem SetCategory(this SyndicationItem item, EntityType entityType)
    {
      item.Categories.Add(new SyndicationCategory(entityType.ToString()));
      return item;
    }

    public static SyndicationItem SetContent(this SyndicationItem item, XElement content)
    {
      // XmlSyndicationContent treats the reader's current element as the content element, so the
      // given XML is wrapped in one to become its child.
      using (XmlReader reader = (new XElement(XName.Get("content"), content)).CreateReader())
      {
        item.Content = new XmlSyndicationContent(reader);
      }

      return item;
    }

    #endregion

    #region Methods

    private static EntityType ParseCategory(SyndicationCategory value)
    {
      return (EntityType)ParseEntityTypeFromString(value.Name);
    }

    private static bool CanParseCategory(SyndicationCategory value)
    {
      return (ParseEntityTypeFromString(value.Name) != null);
    }

    /// <summary>
    /// Any conversion failure, such as an unknown name, yields null, which the callers map to
    /// Undefined. GetCategory converts the same string twice.
    /// </summary>
    private static object ParseEntityTypeFromString(string value)
    {
      try
      {
        return TypeDescriptor.GetConverter(typeof(EntityType)).ConvertFrom(value);
      }
      catch (Exception)
      {
        return null;
      }
    }

    #endregion
  }
}
