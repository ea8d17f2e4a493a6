using System.Reflection;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;

namespace Sollemex.Tests.Shared
{
	/// <summary>
	/// A validator's messages are posted through WPF's dispatcher, which Mono lacks: the validator gets a list that posts nothing.
	/// </summary>
	internal static class UndispatchedValidator
	{
		internal static T Undispatched<T>(T validator)
		{
			typeof(ValidatorBase).GetField("messages", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(validator, new UndispatchedMessages());
			return validator;
		}

		private sealed class UndispatchedMessages : SelsatiaObservableViewModelCollection<ValidationMessage>
		{
			protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) { }

			protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e) { }
		}
	}
}
