/*
 * Entity model for one menu entry, carrying its name, type and subtype, position, path,
 * association target and a link id. Both constructors set Type to MenuItem, so callers must
 * overwrite it for any other kind. EntityType is always MenuItemView, whatever Type holds.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Models
{
   public class MenuElementItem : EntityModelBase, IMenuElementItem
   {
      private readonly List<IMenuElementItem> children = new List<IMenuElementItem>();

      public MenuElementItem(IIdObject idObject)
         : base(idObject)
      {
         Type = MenuElementItemType.MenuItem;
      }

      /// <summary>
      /// Builds the entity from raw identity fields instead of an id object. Type still defaults to
      /// MenuItem.
      /// </summary>
      public MenuElementItem(string id, Uri uri, string author, DateTime created, DateTime lastModified)
         : base(id, uri, author, created, lastModified)
      {
         Type = MenuElementItemType.MenuItem;
      }

      public string Name { get; set; }

      public MenuElementItemType Type { get; set; }

      public MenuItemTypes SubType { get; set; }

      public int Index { get; set; }

      public IIdObject AssociationTargetId { get; set; }

      public string Path { get; set; }

      public bool UserModified { get; set; }

      public Guid LinkId { get; set; }

      public EntityType EntityType { get { return EntityType.MenuItemView; } }
   }
}
