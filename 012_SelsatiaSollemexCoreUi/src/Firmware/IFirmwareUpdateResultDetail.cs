namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	/// <summary>
	/// Interface for a firmware update result detail.
	/// </summary>
	public interface IFirmwareUpdateResultDetail
	{
		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>
		/// The message.
		/// </value>
		string Message { get; }

		/// <summary>
		/// Gets a value indicating whether the update result should show the help link.
		/// </summary>
		/// <value>
		///   <c>true</c> if [show help link]; otherwise, <c>false</c>.
		/// </value>
		bool ShowHelp { get; }

		/// <summary>
		/// Gets the help text.
		/// </summary>
		/// <value>
		/// The help text.
		/// </value>
		string HelpText { get; }

		/// <summary>
		/// Gets the help link.
		/// </summary>
		/// <value>
		/// The help link.
		/// </value>
		string HelpLink { get; }
	}
}
