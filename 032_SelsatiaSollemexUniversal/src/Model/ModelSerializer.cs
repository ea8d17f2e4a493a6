namespace Selsatia.Sollemex.Universal.Model
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;

	/// <summary>
	/// Collects the instances of T found in data, whether data is a single object or a sequence.
	/// </summary>
	public class ModelSerializer
	{
		/// <summary>
		/// Data can be an IEnumerable or a single object, deserialization is done only, if
		/// the data object is, or contains at least one object of type T
		/// </summary>
		/// <typeparam name="T">Type T is any class</typeparam>
		/// <param name="data">Can be an IEnumerable or an object</param>
		/// <returns>List of all serialized data</returns>
		public static IList<T> GetSerializedData<T>(object data) where T : class
		{
			IList<T> result = new List<T>();
			// A single object of type T is added directly.
			if (data is T)
			{
				result.Add(data as T);
			}
			// Only sequences of ISerializable are searched, and only elements of type T are kept.
			if (data is IEnumerable<ISerializable>)
			{
				foreach (T item in (data as IEnumerable).OfType<T>())
				{
					result.Add(item);
				}
			}
			return result;
		}
	}
}
