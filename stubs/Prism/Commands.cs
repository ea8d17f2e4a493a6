// Stand-in for Prism's commands (Prism 6/7 "Prism.Commands"; compiled with OLD_PRISM as the old
// "Microsoft.Practices.Prism.Commands"). Written from the Sollemex callers: commands run their delegates,
// ask their can-execute delegates and raise CanExecuteChanged when told or when an observed property changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

#if OLD_PRISM
namespace Microsoft.Practices.Prism
#else
namespace Prism
#endif
{
	/// <summary>An object that knows whether it is active.</summary>
	public interface IActiveAware
	{
		bool IsActive { get; set; }

		event EventHandler IsActiveChanged;
	}
}

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Commands
#else
namespace Prism.Commands
#endif
{
	/// <summary>Base of the delegate commands.</summary>
	public abstract class DelegateCommandBase : ICommand, IActiveAware
	{
		private readonly SynchronizationContext context = SynchronizationContext.Current;
		private readonly HashSet<string> observedProperties = new HashSet<string>();
		private bool isActive;

		public event EventHandler CanExecuteChanged;

		public event EventHandler IsActiveChanged;

		public bool IsActive
		{
			get => isActive;
			set
			{
				if (isActive == value) return;
				isActive = value;
				IsActiveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

		protected virtual void OnCanExecuteChanged()
		{
			var handler = CanExecuteChanged;
			if (handler == null) return;
			if (context != null && context != SynchronizationContext.Current)
			{
				context.Post(_ => handler(this, EventArgs.Empty), null);
			}
			else
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>Raises CanExecuteChanged whenever the property named by the expression changes.</summary>
		protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
		{
			var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
			if (!(body is MemberExpression member)) throw new ArgumentException("The expression must be a property access.", nameof(propertyExpression));
			var key = member.ToString();
			if (!observedProperties.Add(key)) throw new ArgumentException($"{key} is already being observed.", nameof(propertyExpression));
			var owner = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke() as INotifyPropertyChanged;
			if (owner != null)
			{
				var name = member.Member.Name;
				owner.PropertyChanged += (s, e) =>
				{
					if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) RaiseCanExecuteChanged();
				};
			}
		}

		bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

		void ICommand.Execute(object parameter) => Execute(parameter);

		protected abstract bool CanExecute(object parameter);

		protected abstract void Execute(object parameter);
	}

	public class DelegateCommand : DelegateCommandBase
	{
		private readonly Action executeMethod;
		private Func<bool> canExecuteMethod;

		public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
		{
		}

		public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
		{
			this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
			this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
		}

		public void Execute() => executeMethod();

		public bool CanExecute() => canExecuteMethod();

		protected override void Execute(object parameter) => Execute();

		protected override bool CanExecute(object parameter) => CanExecute();

		public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
		{
			ObservesPropertyInternal(propertyExpression);
			return this;
		}

		public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
		{
			canExecuteMethod = canExecuteExpression.Compile();
			ObservesPropertyInternal(canExecuteExpression);
			return this;
		}
	}

	public class DelegateCommand<T> : DelegateCommandBase
	{
		private readonly Action<T> executeMethod;
		private Func<T, bool> canExecuteMethod;

		public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
		{
		}

		public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
		{
			this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
			this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
		}

		public void Execute(T parameter) => executeMethod(parameter);

		public bool CanExecute(T parameter) => canExecuteMethod(parameter);

		protected override void Execute(object parameter) => Execute(Convert(parameter));

		protected override bool CanExecute(object parameter) => CanExecute(Convert(parameter));

		private static T Convert(object parameter) => parameter == null ? default(T) : (T)parameter;

		public DelegateCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
		{
			ObservesPropertyInternal(propertyExpression);
			return this;
		}

		public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
		{
			var canExecute = canExecuteExpression.Compile();
			canExecuteMethod = _ => canExecute();
			ObservesPropertyInternal(canExecuteExpression);
			return this;
		}
	}

	/// <summary>A command that runs all registered commands; it can execute when all of them can.</summary>
	public class CompositeCommand : ICommand
	{
		private readonly List<ICommand> commands = new List<ICommand>();

		public event EventHandler CanExecuteChanged;

		public IList<ICommand> RegisteredCommands
		{
			get
			{
				lock (commands) return commands.ToList();
			}
		}

		public virtual void RegisterCommand(ICommand command)
		{
			if (command == null) throw new ArgumentNullException(nameof(command));
			if (command == this) throw new ArgumentException("Cannot register a CompositeCommand in itself.");
			lock (commands)
			{
				if (commands.Contains(command)) throw new InvalidOperationException("Cannot register the same command twice in the same CompositeCommand.");
				commands.Add(command);
			}
			command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
			OnCanExecuteChanged();
		}

		public virtual void UnregisterCommand(ICommand command)
		{
			bool removed;
			lock (commands) removed = commands.Remove(command);
			if (!removed) return;
			command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
			OnCanExecuteChanged();
		}

		public virtual bool CanExecute(object parameter)
		{
			var current = RegisteredCommands;
			return current.Count > 0 && current.All(c => c.CanExecute(parameter));
		}

		public virtual void Execute(object parameter)
		{
			foreach (var command in RegisteredCommands)
			{
				command.Execute(parameter);
			}
		}

		protected virtual void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

		private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e) => OnCanExecuteChanged();
	}
}
