/*
 * Raises PropertyChanged with a property name taken from a lambda such as () => EntityName, so
 * callers name properties without string literals. NotifyProperty lets outside code, such as
 * parsers, raise the same event.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  /// <summary>
  /// Simple base class for notifying property changes
  /// </summary>
  public class NotifyPropertyChangedBase : INotifyPropertyChanged
  {
    #region Public Events

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Public Methods and Operators

    public void NotifyProperty(Expression<Func<object>> property)
    {
      RaisePropertyChanged(property);
    }

    #endregion

    #region Methods

    protected void RaisePropertyChanged(Expression<Func<object>> property)
    {
      var lambda = (LambdaExpression)property;
      MemberExpression memberExpression;

      // A value-type property such as DateTime is boxed to object, so the body is a Convert node
      // that wraps the member access. For a reference-type property, the body is the member access
      // itself. Any other lambda shape throws InvalidCastException.
      if (lambda.Body is UnaryExpression)
      {
        var unaryExpression = (UnaryExpression)lambda.Body;
        memberExpression = (MemberExpression)unaryExpression.Operand;
      }
      else
      {
        memberExpression = (MemberExpression)lambda.Body;
      }

      OnPropertyChanged(new PropertyChangedEventArgs(memberExpression.Member.Name));
    }

    private void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    #endregion
  }
}
