/*
 * Service entry point model whose disposal only records that it has run. Calling Dispose again
 * changes nothing.
 */
namespace Selsatia.Sollemex.Core.Model
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using log4net;
    using Universal.Logging;

    public class ServiceEntryPointModel : ModelBase, IServiceEntryPoint
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ServiceEntryPointModel));
        private bool alreadyDisposed;

        public ServiceEntryPointModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is released; the flag only makes repeat calls return early, for both isDisposing
        /// values.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (alreadyDisposed)
            {
                return;
            }

            alreadyDisposed = true;
        }
    }
}
