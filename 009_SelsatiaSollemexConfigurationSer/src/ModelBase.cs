using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Base for service objects that report property changes; setting Id or Etag does not raise
    /// PropertyChanged by itself.
    /// </summary>
    public class ModelBase : IObservableServiceObject
    {
        private IIdObject idObject;

        private readonly List<string> deferredPropertyNames = new List<string>();

        public ModelBase(IIdObject idObject)
        {
            this.idObject = idObject;
        }

        public ModelBase(string id, Uri uri)
        {
            this.idObject = new IdObject(uri, id);           
        }

        public event PropertyChangedEventHandler PropertyChanged;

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
            string propertyName = ExpressionExtensions.GetExpressionMemberName(property);
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(e);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(e);
        }

        /// <summary>
        /// Buffers the name; the change is raised by RaiseBufferedDeferredChangeEvents, once a name.
        /// </summary>
        public void SetNotifyPropertyChangeAction(string propertyName)
        {
            lock (this.deferredPropertyNames)
            {
                if (!this.deferredPropertyNames.Contains(propertyName))
                {
                    this.deferredPropertyNames.Add(propertyName);
                }
            }
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            string[] names;
            lock (this.deferredPropertyNames)
            {
                names = this.deferredPropertyNames.ToArray();
                this.deferredPropertyNames.Clear();
            }

            foreach (var name in names)
            {
                this.RaisePropertyChanged(name);
            }
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            lock (this.deferredPropertyNames)
            {
                this.deferredPropertyNames.Clear();
            }
        }

        public bool HasChanges()
        {
            lock (this.deferredPropertyNames)
            {
                return this.deferredPropertyNames.Count > 0;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the handler to a local keeps an unsubscribe on another thread between the
            // check and the call from causing a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (null != handler)
            {
                handler(this, e);
            }
        }
    }
}
