/*
 * Contract for one item of a menu tree: its name, position, kind and subkind, a target identifier,
 * a path, a user-modified flag and a link Guid, on top of entity parsing and observable
 * service-object behavior.
 */
using System.ComponentModel;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Sollemex.VisuModule.Editor.Types;
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;

namespace Sollemex.VisuModule.Editor.Models
{
    public interface IMenuElementItem : IEntityParserEnabled, IObservableServiceObject 
    {
        string Name { get; set; }
        int Index { get; set; }
        MenuElementItemType Type { get; set; }
        MenuItemTypes SubType { get; set; }
        /// <summary>
        /// This is typed through the alias above, so it is the ConfigurationServiceClient.Contracts
        /// identifier type.
        /// </summary>
        IIdObject AssociationTargetId { get; set; }
        string Path { get; set; }

        bool UserModified { get; set; }

        Guid LinkId { get; set; }
    }
}
