/*
 * A right entity with read, write and configure flags, observable through INotifyPropertyChanged
 * so bound views see flag changes.
 */
using System.ComponentModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Rights
{
	public interface IRightModel : IEntityModel, INotifyPropertyChanged, IGdsObject
	{
		bool Read { get; set; }
		bool Write { get; set; }
		bool Configure { get; set; }
	}
}
