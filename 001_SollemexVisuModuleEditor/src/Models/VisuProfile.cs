/*
 * Entity model for a named visualization profile. It can be built from an id object or from raw
 * identity fields (id, URI, author, creation and last-modified times). It reports VisuProfile as
 * its entity type and adds only a name to the inherited fields.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Models
{
   public class VisuProfile : EntityModelBase, IEntityParserEnabled
   {
      public VisuProfile(IIdObject idObject) : base(idObject)
      {
      }

      public VisuProfile(string id, Uri uri, string author, DateTime created, DateTime lastModified) : base(id, uri, author, created, lastModified)
      {
      }

      public string Name { get; set; }

      public EntityType EntityType { get { return EntityType.VisuProfile; } }
   }
}
