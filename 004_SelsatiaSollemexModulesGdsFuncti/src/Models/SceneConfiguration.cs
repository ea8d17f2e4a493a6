/*
 * Scene setting whose properties are stored through the Get and Set helpers of
 * DeferredModelEventsBase rather than in fields, so that base class decides how the values are
 * held and reported.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class SceneConfiguration : DeferredModelEventsBase, ISceneSetting
    {
        public SceneConfiguration()
        {
            // A new setting starts enabled and gets its own Id. The first IdObject part is a fixed
            // literal and the second is a freshly generated GUID string, so each instance ends up
            // with a distinct Id.
            Enabled = true;
            Id = new IdObject("123", Guid.NewGuid().ToString());
        }

        public IIdObject Id
        {
            get
            {
                return Get<IIdObject>();
            }
            set
            {
                Set(value);
            }
        }

        public string Name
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
    }
}
