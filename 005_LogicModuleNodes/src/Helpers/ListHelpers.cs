using System;
using System.Collections.Generic;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes.Helpers
{
	/// <summary>
	/// Lists of ports whose length follows a counter.
	/// </summary>
	public static class ListHelpers
	{
		/// <summary>
		/// Creates the port with a given index, named by the prefix and the number (from 1, or from 0 when zeroBased).
		/// </summary>
		public static Func<int, IValueObject> GetValueObjectCreator(this ITypeService typeService, string typeId, string prefix, bool zeroBased = false)
		{
			return index => typeService.CreateValueObject(typeId, prefix + (zeroBased ? index : index + 1), null);
		}

		/// <summary>
		/// Adds ports at the end or removes them from the end until the list has the given length.
		/// </summary>
		public static void UpdateListLength<T>(this IList<T> list, int length, Func<int, IValueObject> creator, Action<T> removed = null)
			where T : IValueObject
		{
			while (list.Count > length)
			{
				var last = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				removed?.Invoke(last);
			}
			while (list.Count < length)
			{
				list.Add((T)creator(list.Count));
			}
		}

		/// <summary>
		/// Keeps the list as long as the counter's value, now and whenever the counter is set.
		/// </summary>
		public static void ConnectListToCounter<T>(this IList<T> list, IntValueObject counter, Func<int, IValueObject> creator, Action<T> removed = null, Action changed = null)
			where T : IValueObject
		{
			list.UpdateListLength(counter.Value, creator, removed);
			counter.ValueSet += (sender, args) =>
			{
				list.UpdateListLength(counter.Value, creator, removed);
				changed?.Invoke();
			};
		}
	}
}
