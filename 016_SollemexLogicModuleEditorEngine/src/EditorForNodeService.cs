/*
 * Keeps, per node key, groups of port names that share a type, and exposes them through a
 * node-based proxy. EditorForNodeService stores a map from node key to group key to port-name
 * array under a lock. As a MarshalByRefObject, it can be called across AppDomain boundaries by
 * reference. EditorForNodeServiceProxy assigns each ILogicNode a Guid the first time it sees it,
 * forwards registrations under that Guid, and returns a token that removes the group again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LogicModule.Engine.Core;
using LogicModule.ObjectModel;

namespace Sollemex.LogicModule.Editor.Engine
{
    public class EditorForNodeService : MarshalByRefObjectDisposableBase, IEditorForNodeService
    {
        /// <summary>
        /// The outer key is the node key, the inner key is the group Guid returned by
        /// RegisterSharedType, and the value is the port names in that group.
        /// </summary>
        private readonly IDictionary<Guid, IDictionary<Guid, string[]>> registrations;

        public EditorForNodeService()
        {
            registrations = new Dictionary<Guid, IDictionary<Guid, string[]>>();
        }

        public string[][] GetSameTypeInformation(Guid nodeKey)
        {
            lock (registrations)
            {
                IDictionary<Guid, string[]> nodeSameTypes;
                if (registrations.TryGetValue(nodeKey, out nodeSameTypes))
                {
                    return nodeSameTypes.Values.ToArray();
                }
            }
            // An unknown node key gives an empty array, never null.
            return new string[0][];
        }

        public void ClearAllSharedTypeRegistration(Guid nodeKey)
        {
            lock (registrations)
            {
                IDictionary<Guid, string[]> nodeSameTypes;
                if (registrations.TryGetValue(nodeKey, out nodeSameTypes))
                {
                    nodeSameTypes.Clear();
                    registrations.Remove(nodeKey);
                }
            }
        }

        public Guid RegisterSharedType(Guid nodeKey, params string[] ports)
        {
            // A fresh Guid is made on each call, so registering the same port names twice creates
            // two separate groups.
            var groupKey = Guid.NewGuid();
            lock (registrations)
            {
                IDictionary<Guid, string[]> nodeSameTypes;
                if (!registrations.TryGetValue(nodeKey, out nodeSameTypes))
                {
                    nodeSameTypes = new Dictionary<Guid, string[]>();
                    registrations.Add(nodeKey, nodeSameTypes);
                }
                nodeSameTypes.Add(groupKey, ports);
            }

            return groupKey;
        }

        public void RemoveSharedTypeGroup(Guid nodeKey, Guid key)
        {
            lock (registrations)
            {
                IDictionary<Guid, string[]> nodeSameTypes;
                if (registrations.TryGetValue(nodeKey, out nodeSameTypes))
                {
                    nodeSameTypes.Remove(key);
                    // The node entry goes away with its last group, so GetSameTypeInformation then
                    // returns the empty array.
                    if (!nodeSameTypes.Any())
                        registrations.Remove(nodeKey);
                }
            }
        }
    }

    public class EditorForNodeServiceProxy : IEditorServiceInternal
    {
        private readonly IEditorForNodeService service;

        /// <summary>
        /// Entries are only ever added, so a node keeps the same key for the lifetime of this
        /// proxy; lookups use the node's own equality.
        /// </summary>
        private readonly IDictionary<ILogicNode, Guid> nodeLookup;

        public EditorForNodeServiceProxy(IEditorForNodeService service)
        {
            this.service = service;
            nodeLookup = new Dictionary<ILogicNode, Guid>();
        }

        public void ClearAllSharedTypeRegistration(ILogicNode node)
        {
            service.ClearAllSharedTypeRegistration(GetKeyForNode(node));
        }

        public ISharedTypeToken RegisterSharedType(ILogicNode node, params global::LogicModule.ObjectModel.TypeSystem.IValueObject[] ports)
        {
            var nodeKey = GetKeyForNode(node);
            // Only the port names cross to the service; the token's callback reuses this node key
            // and group key to remove exactly this one group.
            var key = service.RegisterSharedType(nodeKey, ports.Select(x => x.Name).ToArray());
            return new SharedTypeToken(() => service.RemoveSharedTypeGroup(nodeKey, key));
        }

        public void SetNodeName(ILogicNode node, string newName)
        {
        }

        public Guid GetKeyForNode(ILogicNode node)
        {
            Guid key;
            if (!nodeLookup.TryGetValue(node, out key))
            {
                key = Guid.NewGuid();
                nodeLookup.Add(node, key);
            }

            return key;
        }
    }
}
