namespace Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism
{
	using System.Runtime.Serialization;
	using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
	using System.Xml.Serialization;

	/// <summary>
	/// Defines the service object data transfer container, that can be used to transfer a sequence of tranfer objects over a drag drop channel.
	/// </summary>
	public interface ISerializedServiceObject : ITransferObject, ISerializable, IServiceObject
	{
		 /// <summary>
		 /// This carries both the transfer Name and the service Id, plus this source type text.
		 /// </summary>
		 string SourceType { get; }
	}
}
