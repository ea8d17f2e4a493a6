namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	/// <summary>
	/// Defines the service object data transfer container, that can be used to transfer a sequence of tranfer objects over a drag drop channel.
	/// </summary>
	public interface ITransferObject : ISerializable
	{
		/// <summary>
		/// Gets the name of the transfer item.
		/// </summary>
		string Name { get; }
	}
}
