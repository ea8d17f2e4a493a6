/*
 * Key-value store for view settings, with plain get and set, persisted get and set, and a key
 * existence check.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IViewSettingsRepository
	{
		T Get<T>(string key);
		void Set<T>(string key, T value);
		bool Contains(string key);
		void SetWithPersistence<T>(string key, T value);
		T GetWithPersistence<T>(string key);
	}
}
