/*
 * Answers an HTTP DELETE by calling the database bootstrapper's Initialize with the arguments true
 * and false, then returning status 204. Every other HTTP method gets the 405 answers from the base
 * class.
 */
using System;

using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.DataObject.Account;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    public class ConfigurationServiceResetHandler : ConfigurationServiceTestHandlerBase
    {
        private readonly IDatabaseBootstrapper bootstrapper;
        public ConfigurationServiceResetHandler(IDatabaseBootstrapper bootstrapper)
        {
            if (null == bootstrapper)
            {
                throw new ArgumentNullException(nameof(bootstrapper));
            }

            this.bootstrapper = bootstrapper;
        }

        public override HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            // This runs before the 204 result is built, so an exception thrown by Initialize means
            // no result is returned.
            this.bootstrapper.Initialize(true, false);

            return new HandlerResult(204);
        }
    }
}
