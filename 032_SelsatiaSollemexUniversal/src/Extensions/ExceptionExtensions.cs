using System;
using System.Linq;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class ExceptionExtensions
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ExceptionExtensions));

        /// <summary>
        ///     Gets the most inner exception of the specified exception.
        /// </summary>
        /// <param name="exception">The resulting exception.</param>
        /// <returns>The most inner exception</returns>
        public static Exception GetMostInnerException(this Exception exception)
        {
            var ex = exception;
            // Every exception in the chain except the innermost is logged at Error level while
            // walking down.
            for (; ex.InnerException != null; ex = ex.InnerException)
            {
                Log.Error(Environment.NewLine, ex);
            }

            return ex;
        }

        /// <summary>
        ///     Tries to find an exception of the specificied type recursively.
        /// </summary>
        /// <typeparam name="TException">The type of the exception to find.</typeparam>
        /// <param name="exception">The exception.</param>
        /// <returns>An instance of <typeparamref name="TException" /> or <see langword="null" />.</returns>
        /// <remarks>
        ///     This method calls the <see cref="GetInnerException{T}" /> method recursively to find an inner exception of
        ///     a certain type.
        ///     The original exception instance is returned when it is an instance of the specified <typeparamref name="TException" />
        /// </remarks>
        /// <example>
        ///     <code>var ex = new WebException("An error occured.", new SecurityExceptin());
        /// var innerEx = ex.GetInnerException{ SecurityException }() as SecurityException;
        /// if (innerEx != null)
        /// {
        ///     Console.WriteLine(innerEx.ToString());
        /// }</code>
        /// </example>
        public static TException GetInnerException<TException>(this Exception exception) where TException : class
        {
            // The exception itself is checked first, then its InnerException chain. A null
            // InnerException ends the recursion through the null check, returning null.
            return exception is TException || exception == null
                ? exception as TException
                : exception?.InnerException.GetInnerException<TException>();
        }

        /// <summary>
        /// A new aggregate of the inner exceptions that are not a TException, e.g. without the cancellations.
        /// </summary>
        public static AggregateException Remove<TException>(this AggregateException exception) where TException : Exception
        {
            return new AggregateException(exception.InnerExceptions.Where(e => !(e is TException)));
        }
    }
}
