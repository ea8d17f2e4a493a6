namespace Selsatia.Sollemex.Universal.Types
{
	using System;

	/// <summary>
	/// Type round-trips through TypedElementTypeEnumConverter only for its five named members,
	/// because Unknown has no text form.
	/// </summary>
	public interface ITypedElementBase
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		TypedElementTypeEnum Type { get; set; }

		/// <summary>
		/// Gets or sets the type of the sub type.
		/// </summary>
		/// <value>
		/// The type of the sub type.
		/// </value>
		TypedElementSubTypeEnum SubType { get; set; }

		/// <summary>
		/// Gets or sets the type of the UI.
		/// </summary>
		/// <value>
		/// The type of the UI.
		/// </value>
		UiTypeEnum UiType { get; set; }

		#endregion
	}
}
