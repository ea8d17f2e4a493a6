/*
 * Per-scene settings for one data point: an entry value and delay, plus an exit value and delay.
 * Every property is read and written through the Get and Set helpers of DeferredModelEventsBase,
 * so there are no backing fields and the base class owns the stored values.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class SceneDataPointConfiguration:DeferredModelEventsBase, ISceneDataPointConfiguration
    {
        /// <summary>
        /// Holds the parent's identifier as a plain string, and nothing here checks that it matches
        /// an existing entity.
        /// </summary>
        public string ParentEntityId
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public int Index
        {
            get
            {
                return Get<int>();
            }
            set
            {
                Set(value);
            }
        }

        public bool Enabled
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public string Value
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Like the values, Delay and ExitDelay are held as strings, so no numeric format or unit
        /// is enforced here.
        /// </summary>
        public string Delay
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string ExitValue
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        public string ExitDelay
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }
    }
}
