/*
 * Reads and writes editor view settings under keys of the form LogicEditor.type.id.property. The
 * keys are built with the invariant culture, so reads and writes produce the same key. A null
 * repository makes Get return the default and makes Set do nothing.
 */
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts;

namespace Sollemex.LogicModule.Editor.Utility
{
    public static class ViewSettingsRepositoryExtensions
    {
        public static T Get<T>(this IViewSettingsRepository repository, string entityTypeName, string entityId, string propertyName)
        {
            // Falls back to default(T), for example 0 for int or null for a reference type.
            return Get(repository, entityTypeName, entityId, propertyName, default(T));
        }

        public static T Get<T>(this IViewSettingsRepository repository, string entityTypeName, string entityId, string propertyName, T defaultValue)
        {
            // Example: ("Node", "42", "Width") gives "LogicEditor.Node.42.Width". A missing key
            // returns defaultValue without calling repository.Get.
            var id = string.Format(CultureInfo.InvariantCulture, "LogicEditor.{0}.{1}.{2}", entityTypeName, entityId, propertyName);
            if (repository != null && repository.Contains(id))
            {
                return repository.Get<T>(id);
            }

            return defaultValue;
        }

        public static void Set<T>(this IViewSettingsRepository repository, string entityTypeName, string entityId, string propertyName, T value)
        {
            if (repository == null)
            {
                return;
            }

            var id = string.Format(CultureInfo.InvariantCulture, "LogicEditor.{0}.{1}.{2}", entityTypeName, entityId, propertyName);
            repository.Set(id, value);
        }
    }
}
