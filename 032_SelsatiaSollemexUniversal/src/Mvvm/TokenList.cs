/*
 * A dictionary of IDisposable tokens keyed by string that owns what it holds. Registering under a
 * key already in use disposes the old token, and unregistering disposes the token before removing
 * it. Dispose disposes every token and empties the list. The methods here lock syncRoot around
 * their dictionary work.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public sealed class TokenList : Dictionary<string, IDisposable>, IDisposable
    {
        #region Fields

        private volatile object syncRoot = new object();

        #endregion

        #region Methods

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// A null token returns null and changes nothing. A null key becomes a new GUID string,
        /// which is returned so the caller can unregister under it later.
        /// </summary>
        public string RegisterToken(IDisposable token, string key = null)
        {
            if (token == null)
            {
                return null;
            }
            if (key == null)
            {
                key = Guid.NewGuid().ToString();
            }

            lock (this.syncRoot)
            {
                // if a key is being replaced then dispose of the existing entry

                if (this.TryGetValue(key, out var value))
                {
                    value.Dispose();
                }

                // add or replace the item

                this[key] = token;
            }
            return key;
        }

        /// <summary>
        /// Each token gets a fresh GUID key that is not returned, so these tokens can be removed
        /// only by instance or by disposing the list.
        /// </summary>
        public void RegisterToken(params IDisposable[] tokens)
        {
            if (tokens == null)
            {
                return;
            }

            lock (this.syncRoot)
            {
                foreach (var token in tokens)
                {
                    var key = Guid.NewGuid().ToString();
                    this.Add(key, token);
                }
            }
        }

        public void UnregisterToken(params IDisposable[] tokens)
        {
            if (tokens == null)
            {
                return;
            }

            lock (this.syncRoot)
            {
                foreach (var token in tokens)
                {
                    token.Dispose();

                    // locate the key

                    var pair = this.First(kvp => kvp.Value == token);

                    this.Remove(pair.Key);
                }
            }
        }

        /// <summary>
        /// Null, empty and unknown keys are ignored.
        /// </summary>
        public void UnregisterToken(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            lock (this.syncRoot)
            {
                if (this.TryGetValue(key, out var value))
                {
                    value.Dispose();
                    this.Remove(key);
                }
            }
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this.syncRoot)
                {
                    foreach (var token in this.Values)
                    {
                        token?.Dispose();
                    }

                    this.Clear();
                }
            }
        }

        #endregion
    }
}
