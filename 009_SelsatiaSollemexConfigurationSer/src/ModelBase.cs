using Selsatia.Sollemex.Universal.Extensions;
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Base for service objects that report property changes, with the property store and the
    /// deferred events of <see cref="DeferredModelEventsBase"/>; setting Id or Etag does not raise
    /// PropertyChanged by itself.
    /// </summary>
    public class ModelBase : DeferredModelEventsBase, IObservableServiceObject
    {
        private IIdObject idObject;

        public ModelBase(IIdObject idObject)
        {
            this.idObject = idObject;
        }

        public ModelBase(string id, Uri uri)
        {
            this.idObject = new IdObject(uri, id);           
        }

        public IIdObject Id
        {
            get { return idObject; }
            set { idObject = value; }
        }

        public string Etag { get; set; }

        /// <summary>
        /// Same effect as RaisePropertyChanged with the same expression.
        /// </summary>
        public void NotifyProperty(Expression<Func<object>> property)
        {
            RaisePropertyChanged(property);
        }

        public void RaisePropertyChanged(Expression<Func<object>> property)
        {
            // The event carries the member name taken from the lambda, not a hand-typed string.
            OnPropertyChanged(ExpressionExtensions.GetExpressionMemberName(property));
        }

        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
