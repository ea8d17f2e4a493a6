using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public abstract class ViewModelBase : NotifyBindableBase
    {
        #region Properties

        protected IList<IDisposable> Disposables { get; } = new List<IDisposable>();

        #endregion

        #region Methods

        /// <summary>
        /// Registered disposables are disposed first. base.Dispose then releases weak listeners and
        /// stored IDisposable values.
        /// </summary>
        public override void Dispose()
        {
            this.Disposables.ForEach(me =>
            {
                me.Dispose();
            });

            base.Dispose();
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
