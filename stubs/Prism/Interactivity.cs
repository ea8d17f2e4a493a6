// Stand-in for Prism's interaction requests (Prism 6/7 "Prism.Interactivity"; compiled with OLD_PRISM as the old
// "Microsoft.Practices.Prism.Interactivity"). Written from the Sollemex callers: a view model raises a request
// with a notification or confirmation, the view's action shows it and calls back with the answer.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Interactivity
#else
namespace Prism.Interactivity
#endif
{
	/// <summary>Executes a command, passing the trigger's parameter when no command parameter is set.</summary>
	public class InvokeCommandAction : TriggerAction<UIElement>
	{
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

		public ICommand Command
		{
			get => (ICommand)GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		protected override void Invoke(object parameter)
		{
			var argument = ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue ? parameter : CommandParameter;
			if (Command != null && Command.CanExecute(argument)) Command.Execute(argument);
		}
	}
}

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
#else
namespace Prism.Interactivity.InteractionRequest
#endif
{
	/// <summary>What an interaction shows: a title and a content.</summary>
	public interface INotification
	{
		string Title { get; set; }

		object Content { get; set; }
	}

	public class Notification : INotification
	{
		public string Title { get; set; }

		public object Content { get; set; }
	}

	/// <summary>A notification the user answers yes or no.</summary>
	public interface IConfirmation : INotification
	{
		bool Confirmed { get; set; }
	}

	public class Confirmation : Notification, IConfirmation
	{
		public bool Confirmed { get; set; }
	}

	/// <summary>Passed to the view when a request is raised: the notification, and what to call when done.</summary>
	public class InteractionRequestedEventArgs : EventArgs
	{
		public InteractionRequestedEventArgs(INotification context, Action callback)
		{
			Context = context;
			Callback = callback;
		}

		public INotification Context { get; }

		public Action Callback { get; }
	}

	public interface IInteractionRequest
	{
		event EventHandler<InteractionRequestedEventArgs> Raised;
	}

	/// <summary>A request a view model raises and its view answers.</summary>
	public class InteractionRequest<T> : IInteractionRequest where T : INotification
	{
		public event EventHandler<InteractionRequestedEventArgs> Raised;

		public void Raise(T context) => Raise(context, c => { });

		public void Raise(T context, Action<T> callback)
		{
			Raised?.Invoke(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
		}
	}

	/// <summary>A view shown for a request, that can end the interaction itself.</summary>
	public interface IInteractionRequestAware
	{
		INotification Notification { get; set; }

		Action FinishInteraction { get; set; }
	}
}
