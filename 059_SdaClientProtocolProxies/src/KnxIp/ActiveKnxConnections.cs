/*
 * Keeps the set of active KNX connections in a list that is shared between threads and guarded by
 * one lock object. Each member takes that lock for the whole list operation. Adds and removals are
 * logged, and lookups take a caller-supplied predicate.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SdaClientProtocolProxies.KnxIp
{
    internal class ActiveKnxConnections
    {
        private static readonly ILog Log = LogManager.GetLogger("ActiveKnxConnections");
        private object _lock = new object();
        private List<ActiveKnxConnection> _list = new List<ActiveKnxConnection>();

        public override string ToString()
        {
            return $"ActiveKnxConnections: {_list.Count}";
        }

        public int Count { get { lock (_lock) return _list.Count; } }

        public void Add(ActiveKnxConnection con)
        {
            lock (_lock)
            {
                Log.InfoFormat("adding KNX connection {0}", con);
                _list.Add(con);
            }
        }

        public void Remove(ActiveKnxConnection con)
        {
            lock (_lock)
            {
                Log.InfoFormat("removing KNX connection {0}", con);
                _list.Remove(con);
            }
        }

        /// <summary>
        /// Uses SingleOrDefault, so it returns null when nothing matches but throws when two or
        /// more connections match the predicate.
        /// </summary>
        public ActiveKnxConnection Find(Func<ActiveKnxConnection, bool> func)
        {
            lock (_lock)
            {
                return _list.SingleOrDefault(func);
            }
        }

        public ActiveKnxConnection FindFirstOrDefault(Func<ActiveKnxConnection, bool> func)
        {
            lock (_lock)
            {
                return _list.FirstOrDefault(func);
            }
        }

        /// <summary>
        /// Throws unless exactly one connection matches.
        /// </summary>
        public ActiveKnxConnection MustFind(Func<ActiveKnxConnection, bool> func)
        {
            lock (_lock)
            {
                return _list.Single(func);
            }
        }

        public IEnumerable<ActiveKnxConnection> FindByAddedBy(KnxIpConnection knxIpConnection)
        {
            lock (_lock)
            {
                // ToList returns a separate list, so callers can enumerate the result after the
                // lock is released while other threads keep changing _list.
                return _list.FindAll(c => c.AddedBy == knxIpConnection).ToList();
            }
        }
    }
}
