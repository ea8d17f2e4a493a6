/*
 * Carries either a list of URL/flag pairs or the exception a generation run failed with. The
 * exception constructor logs the error and sets HasException, leaving Urls null; the URL
 * constructor leaves Exception null and HasException false.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public class GenerationResult
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GenerationResult));

        public GenerationResult(IEnumerable<Tuple<string, bool>> urls)
        {
            Urls = urls;
        }

        public GenerationResult(Exception exception)
        {
            Log.Error("Generation Result ERROR:", exception);
            HasException = true;
            Exception = exception;
        }

        public IEnumerable<Tuple<string, bool>> Urls { get; private set; }
        public bool HasException { get; private set; }
        public Exception Exception { get; private set; }
    }
}
