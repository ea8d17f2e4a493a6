// Stand-in for System.Windows.Interactivity (the Blend behaviors library, not served by a registry).
// Written from the Sollemex callers and XAML: behaviors and triggers attach to the element that holds them,
// an event trigger runs its actions when the named event fires, InvokeCommandAction executes its command.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactivity", "i")]

namespace System.Windows.Interactivity
{
	/// <summary>An object that can be attached to a dependency object.</summary>
	public interface IAttachedObject
	{
		DependencyObject AssociatedObject { get; }

		void Attach(DependencyObject dependencyObject);

		void Detach();
	}

	/// <summary>Base of behaviors and trigger actions: keeps the object it is attached to.</summary>
	public abstract class AttachedObjectBase : Freezable, IAttachedObject
	{
		private readonly Type associatedType;
		private DependencyObject associatedObject;

		protected AttachedObjectBase(Type associatedType)
		{
			this.associatedType = associatedType;
		}

		DependencyObject IAttachedObject.AssociatedObject => associatedObject;

		protected DependencyObject AssociatedDependencyObject => associatedObject;

		public void Attach(DependencyObject dependencyObject)
		{
			if (ReferenceEquals(dependencyObject, associatedObject)) return;
			if (associatedObject != null) throw new InvalidOperationException("An instance can only be attached to one object at a time.");
			if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
				throw new InvalidOperationException($"{GetType().Name} cannot be attached to {dependencyObject.GetType().Name}; it needs a {associatedType.Name}.");
			associatedObject = dependencyObject;
			OnAttached();
		}

		public void Detach()
		{
			OnDetaching();
			associatedObject = null;
		}

		protected virtual void OnAttached()
		{
		}

		protected virtual void OnDetaching()
		{
		}

		protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
	}

	public abstract class Behavior : AttachedObjectBase
	{
		protected Behavior(Type associatedType) : base(associatedType)
		{
		}
	}

	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		protected Behavior() : base(typeof(T))
		{
		}

		protected T AssociatedObject => (T)AssociatedDependencyObject;
	}

	public abstract class TriggerAction : AttachedObjectBase
	{
		protected TriggerAction(Type associatedType) : base(associatedType)
		{
		}

		public bool IsEnabled { get; set; } = true;

		internal void CallInvoke(object parameter)
		{
			if (IsEnabled) Invoke(parameter);
		}

		protected abstract void Invoke(object parameter);
	}

	public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
	{
		protected TriggerAction() : base(typeof(T))
		{
		}

		protected T AssociatedObject => (T)AssociatedDependencyObject;
	}

	/// <summary>A collection whose items are attached to the collection's owner.</summary>
	public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
	{
		private DependencyObject associatedObject;

		protected AttachableCollection()
		{
			((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
			{
				if (associatedObject == null) return;
				if (e.OldItems != null) foreach (T item in e.OldItems) item.Detach();
				if (e.NewItems != null) foreach (T item in e.NewItems) item.Attach(associatedObject);
			};
		}

		public DependencyObject AssociatedObject => associatedObject;

		public void Attach(DependencyObject dependencyObject)
		{
			if (ReferenceEquals(dependencyObject, associatedObject)) return;
			associatedObject = dependencyObject;
			foreach (var item in this) item.Attach(dependencyObject);
		}

		public void Detach()
		{
			foreach (var item in this) item.Detach();
			associatedObject = null;
		}
	}

	public sealed class BehaviorCollection : AttachableCollection<Behavior>
	{
		protected override Freezable CreateInstanceCore() => new BehaviorCollection();
	}

	public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
	{
		protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
	}

	/// <summary>Runs its actions when it fires.</summary>
	[ContentProperty("Actions")]
	public abstract class TriggerBase : AttachedObjectBase
	{
		protected TriggerBase(Type associatedType) : base(associatedType)
		{
			Actions = new TriggerActionCollection();
		}

		public TriggerActionCollection Actions { get; }

		protected override void OnAttached() => Actions.Attach(AssociatedDependencyObject);

		protected override void OnDetaching() => Actions.Detach();

		protected void InvokeActions(object parameter)
		{
			foreach (var action in Actions) action.CallInvoke(parameter);
		}
	}

	public sealed class TriggerCollection : AttachableCollection<TriggerBase>
	{
		protected override Freezable CreateInstanceCore() => new TriggerCollection();
	}

	/// <summary>Fires when the event named <see cref="EventName"/> of the associated object is raised.</summary>
	public class EventTrigger : TriggerBase
	{
		private Delegate handler;
		private EventInfo eventInfo;

		public EventTrigger() : base(typeof(DependencyObject))
		{
		}

		public EventTrigger(string eventName) : this()
		{
			EventName = eventName;
		}

		public string EventName { get; set; } = "Loaded";

		protected override void OnAttached()
		{
			base.OnAttached();
			var source = AssociatedDependencyObject;
			eventInfo = source.GetType().GetEvent(EventName) ?? throw new ArgumentException($"{source.GetType().Name} has no event {EventName}.");
			var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
			var parameters = Array.ConvertAll(invoke.GetParameters(), p => System.Linq.Expressions.Expression.Parameter(p.ParameterType));
			var call = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Constant(this), typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance),
				System.Linq.Expressions.Expression.Convert(parameters[parameters.Length - 1], typeof(object)));
			handler = System.Linq.Expressions.Expression.Lambda(eventInfo.EventHandlerType, call, parameters).Compile();
			eventInfo.AddEventHandler(source, handler);
		}

		protected override void OnDetaching()
		{
			if (handler != null) eventInfo.RemoveEventHandler(AssociatedDependencyObject, handler);
			handler = null;
			base.OnDetaching();
		}

		private void OnEvent(object eventArgs) => InvokeActions(eventArgs);
	}

	/// <summary>Executes <see cref="Command"/> with <see cref="CommandParameter"/> when invoked.</summary>
	public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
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
			var command = Command;
			if (command != null && command.CanExecute(CommandParameter)) command.Execute(CommandParameter);
		}
	}

	/// <summary>Holds the behaviors and triggers attached to elements.</summary>
	public static class Interaction
	{
		private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

		private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

		public static BehaviorCollection GetBehaviors(DependencyObject obj) => GetCollection(obj, BehaviorsProperty, () => new BehaviorCollection());

		public static TriggerCollection GetTriggers(DependencyObject obj) => GetCollection(obj, TriggersProperty, () => new TriggerCollection());

		private static T GetCollection<T>(DependencyObject obj, DependencyProperty property, Func<T> create) where T : IAttachedObject
		{
			if (obj == null) throw new ArgumentNullException(nameof(obj));
			var collection = (T)obj.GetValue(property);
			if (collection == null)
			{
				collection = create();
				collection.Attach(obj);
				obj.SetValue(property, collection);
			}
			return collection;
		}
	}
}
