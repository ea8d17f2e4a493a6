/*
 * Holds an alarm event's unique name, icon resource name and resource key, and resolves a
 * localized display name once, when the attribute is built. The lookup reads the static
 * ResourceManager and Culture properties of the shared Resources class by reflection. It falls
 * back to the raw key when no text is found.
 */
using System;
using Selsatia.Sollemex.Resources;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    class AlarmEventAttribute : Attribute
    {
        public AlarmEventAttribute(string uniqueName, string iconRessourceName, string nameRessourceKey)
        {
            this.UniqueName = uniqueName;
            IconRessourceName = iconRessourceName;
            RessouceKey = nameRessourceKey;
            // The display name is fixed at construction, so a later change of the resource culture
            // does not update it.
            DisplayName = LocalizeDisplayName(nameRessourceKey);
        }

        public string UniqueName { get; set; }

        public string IconRessourceName { get; set; }

        public string DisplayName { get; set; }

        public string RessouceKey { get; set; }

        private static string LocalizeDisplayName(string resourceKey)
        {
            var type = typeof(Sollemex.Resources.Resources);
            // Public and non-public members are both searched, so this works even when the
            // generated resource properties are internal.
            var resourceManager = type.InvokeMember("ResourceManager", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, null, new object[] { }) as System.Resources.ResourceManager;
            var culture = type.InvokeMember("Culture", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, null, new object[] { }) as System.Globalization.CultureInfo;

            if (resourceManager != null)
            {
                var value = resourceManager.GetString(resourceKey, culture);
                if (!string.IsNullOrEmpty(value))
                    return value;
            }

            // Reached when the manager is missing or the lookup gives null or empty, so a missing
            // key shows as the key itself rather than blank.
            return resourceKey;
        }
    }
}
