namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
	using System;

	/// <summary>
	/// Empowers a class to get a localized string representation of an enum value based on an object text dictionary file. 
	/// </summary>
	public interface IEnumLocalizer
	{
		/// <summary>
		/// The object name to localize.
		/// </summary>
		string ObjectName { get; set; }

		/// <summary>
		/// The enum value to convert to a string.
		/// </summary>
		Enum EnumValue { get; }

		/// <summary>
		/// Gets the localized value.
		/// </summary>
		/// <returns>
		/// A localized string.
		/// </returns>
		string ToString();
	}
}
