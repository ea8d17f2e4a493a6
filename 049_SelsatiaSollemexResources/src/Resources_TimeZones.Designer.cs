namespace Selsatia.Sollemex.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the localized names of the time zones, looked up
    ///   as "TimeZone_" and the zone id.
    /// </summary>
    public class Resources_TimeZones {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources_TimeZones() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Selsatia.Sollemex.Resources.Resources_TimeZones", typeof(Resources_TimeZones).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
