/*
 * Entity model for a visualization that carries a description. It can be built from an id object
 * or from raw identity fields.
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
   public class VisuEditorModel : EntityModelBase, IVisuEditorModel
   {
      public VisuEditorModel(IIdObject idObject)
         : base(idObject)
      {
      }

      public VisuEditorModel(string id, Uri uri, string author, DateTime created, DateTime lastModified)
         : base(id, uri, author, created, lastModified)
      {
      }

      // Empty constructor required that the model can be analyzed as metamodel
      internal VisuEditorModel()
         : this(null)
      {
      }

      /// <summary>
      /// This member is implemented explicitly, so EntityType, always Visu, is reachable only
      /// through IEntityParserEnabled and not on a VisuEditorModel variable.
      /// </summary>
      EntityType IEntityParserEnabled.EntityType { get { return EntityType.Visu; } }

      public string Description { get; set; }
   }
}
