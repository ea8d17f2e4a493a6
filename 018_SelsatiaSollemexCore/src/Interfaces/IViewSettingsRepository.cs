/*
 * Typed key-value store for view settings, with Contains to check a key before Get.
 */
namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IViewSettingsRepository
    {
        T Get<T>(string key);

        void Set<T>(string key, T value);

        bool Contains(string key);
    }
}
