/*
 * Contract for one commissioning job: an HTTP worker task, its progress, any aggregated error and
 * a cancel flag, with change notification.
 */
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
	public interface ICommissioningProcess : INotifyPropertyChanged
	{
		Task<HttpClientResult> Worker { get; }
		IProgress Progress { get; }
		AggregateException Error { get; set; }
		bool Canceled { get; set; }
	}
}
