// Stand-in for Prism's property change support (Prism 6/7 "Prism.Mvvm" BindableBase; compiled with OLD_PRISM
// as the old "Microsoft.Practices.Prism.ViewModel" NotificationObject). Written from the Sollemex callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

#if OLD_PRISM
namespace Microsoft.Practices.Prism.ViewModel
#else
namespace Prism.Mvvm
#endif
{
	/// <summary>Gets the name of a property from an expression such as <c>() => Name</c>.</summary>
	public static class PropertySupport
	{
		public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
		{
			if (propertyExpression == null) throw new ArgumentNullException(nameof(propertyExpression));
			var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
			if (!(body is MemberExpression member)) throw new ArgumentException("The expression is not a member access expression.", nameof(propertyExpression));
			if (!(member.Member is PropertyInfo property)) throw new ArgumentException("The member access expression does not access a property.", nameof(propertyExpression));
			if (property.GetGetMethod(true).IsStatic) throw new ArgumentException("The referenced property is a static property.", nameof(propertyExpression));
			return member.Member.Name;
		}
	}

#if OLD_PRISM
	/// <summary>Base of objects that notify property changes.</summary>
	public abstract class NotificationObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void RaisePropertyChanged(params string[] propertyNames)
		{
			if (propertyNames == null) throw new ArgumentNullException(nameof(propertyNames));
			foreach (var name in propertyNames)
			{
				RaisePropertyChanged(name);
			}
		}

		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			RaisePropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
		}
	}
#else
	/// <summary>Base of view models: notifies property changes and sets backing fields.</summary>
	public abstract class BindableBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			if (Equals(storage, value)) return false;
			storage = value;
			RaisePropertyChanged(propertyName);
			return true;
		}

		protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
		{
			if (Equals(storage, value)) return false;
			storage = value;
			onChanged?.Invoke();
			RaisePropertyChanged(propertyName);
			return true;
		}

		protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
			OnPropertyChanged(propertyName);
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
		}

		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
		}
	}
#endif
}
