/*
 * Holds one flag saying whether KNX settings are active, on top of the id and URI kept by
 * ModelBase.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.Models {
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;
    using System;

    public class KnxSettingsModel : ModelBase, IDatapointSettingsModel {
        private bool isActive;

        public KnxSettingsModel(IdObject id) : base(id) {
        }

        /// <summary>
        /// Stores the flag straight into the field, without calling the property setter.
        /// </summary>
        public KnxSettingsModel(string id, Uri uri, bool isActive) : base(id, uri) {
            this.isActive = isActive;
        }

        public bool IsActive {
            get {
                return this.isActive;
            }
            set {
                this.isActive = value;
            }
        }

        /// <summary>
        /// Always "KnxSettings", the same value the parser compares EntityName against.
        /// </summary>
        public string SettingsId {
            get { return "KnxSettings"; }
        }
    }
}
