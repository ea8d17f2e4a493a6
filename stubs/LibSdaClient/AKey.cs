// Stand-in for LibSdaClient (remote-access relay client): an access key of a service.
namespace LibSdaClient
{
	public class AKey
	{
		public AKey(string key, string name)
		{
			Key = key;
			Name = name;
		}

		public string Key { get; }

		public string Name { get; }

		public override bool Equals(object obj)
		{
			return obj is AKey other && other.Key == Key;
		}

		public override int GetHashCode()
		{
			return Key?.GetHashCode() ?? 0;
		}
	}
}
