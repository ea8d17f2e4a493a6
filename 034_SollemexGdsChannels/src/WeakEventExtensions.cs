using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Prism.Mvvm;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Sollemex.GdsChannels
{
	/// <summary>
	/// Adds the weak property change handlers this module's view models register; Universal's
	/// <see cref="Selsatia.Sollemex.Universal.Mvvm.WeakEventExtensions"/> holds only the removing side.
	/// </summary>
	internal static class WeakEventExtensions
	{
		/// <summary>
		/// The property name is taken from the lambda; disposing the returned token removes the handler.
		/// </summary>
		internal static WeakEventPropertyToken AddPropertyChangeHandler<T>(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<T>> propertyExpression)
		{
			var propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
			var propertyToken = new WeakEventPropertyToken(source, handler, propertyName);
			PropertyChangedEventManager.AddHandler(source, handler, propertyName);
			return propertyToken;
		}
	}
}
