using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public abstract class ViewModelBase : NotifyBindableBase
    {
        #region Properties

        protected IList<IDisposable> Disposables { get; } = new List<IDisposable>();

        /// <summary>
        /// Subscriptions kept under a key, so the view model can drop one of them before it is disposed.
        /// </summary>
        private TokenList Tokens { get; } = new TokenList();

        #endregion

        #region Methods

        public override void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Registered disposables are disposed first. base.Dispose then releases weak listeners and
        /// stored IDisposable values. Subclasses override this to release their own state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            this.Disposables.ForEach(me =>
            {
                me.Dispose();
            });

            this.Tokens.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Sets the backing field and raises the change of the property the expression names, e.g. () => this.Name.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
        {
            return this.SetProperty(ref storage, value, PropertySupport.ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Owns the token until the view model is disposed or the key is unregistered; a token under the same key is replaced.
        /// </summary>
        protected string RegisterToken(IDisposable token, string key = null)
        {
            return this.Tokens.RegisterToken(token, key);
        }

        /// <summary>
        /// Disposes and drops the token registered under the key.
        /// </summary>
        protected void UnregisterToken(string key)
        {
            this.Tokens.UnregisterToken(key);
        }

        /// <summary>
        /// Tokens added here are owned by the view model and disposed in Dispose.
        /// </summary>
        protected void AddDisposable(params IDisposable[] tokens)
        {
            tokens.ForEach(me =>
            {
                this.Disposables.Add(me);
            });
        }

        #endregion
    }
}
