using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.UndoRedo
{
	/// <summary>
	/// A change-log entry. SequenceNumber is decimal, not an integer type.
	/// </summary>
	public interface IUndoRedoModel : IObservableServiceObject, INamedEntity
	{
		/// <summary>
		/// Contains information about what method was executed when the change occured
		/// </summary>
		string OperationLink { get; set; }

		/// <summary>
		/// Flag to indicate that one or more IUndoRedoOperation instances are executed by the change
		/// </summary>
		bool Undoable { get; set; }

		/// <summary>
		/// Contains the sequence number which is the number displayed in the ChangeLog
		/// </summary>
		decimal SequenceNumber { get; set; }

		/// <summary>
		/// Contains an identifier to group changes together (e.g. drag, drag, drag, mouse up)
		/// </summary>
		string ChangeId { get; set; }

		/// <summary>
		/// Contains an identifier to group changes together on an object basis (e.g. F2 and enter pressed for each selected visu function)
		/// </summary>
		string Key { get; set; }

		/// <summary>
		/// The user who made the change
		/// </summary>
		string Author { get; }
	}

}
