/*
 * Hands out log4net loggers wrapped in a private ILog implementation. Both GetLogger overloads
 * fetch a log4net logger, by type or by name in this assembly's repository, and wrap it. The
 * wrapper passes every level check straight through and routes every logging call through
 * InEnUsCulture, which invokes it once on the calling thread. Each GetLogger call makes a new
 * wrapper, while log4net returns its cached logger for the same name.
 */
namespace Selsatia.Sollemex.Universal.Logging
{
	using System;
	using System.Threading;
	using log4net;
	using log4net.Config;
	using log4net.Core;

	/// <summary>
	/// Provides the GetLogger-method that provides wrapped ILog objects for logging
	/// </summary>
	public static class EnUsLogManager
	{
		/// <summary>
		/// Get/create a named logger instance.
		/// </summary>
		/// <param name="t">The type whose name is used for the <see cref="ILog"/> logger to retrieve.</param>
		/// <returns>The logger with the name specified.</returns>
		public static ILog GetLogger(Type t)
		{
			// log4net names this logger after the type's full name, giving the usual per-class
			// logger.
			return new EnUsLogger(LogManager.GetLogger(t));
		}

		/// <summary>
		/// Get/create the logger of the given name.
		/// </summary>
		public static ILog GetLogger(string name)
		{
			// The repository is chosen from this assembly, not the caller's, so every named logger
			// comes from the repository configured for it.
			return new EnUsLogger(LogManager.GetLogger(typeof(EnUsLogManager).Assembly, name));
		}

		/// <summary>
		/// Decorator over a log4net ILog. Properties read through directly, and each logging method
		/// wraps its call in a lambda handed to InEnUsCulture.
		/// </summary>
		private class EnUsLogger : ILog
		{
			private static readonly object Mutex = new object();

			/// <summary>
			/// Receives every call. It is set once in the constructor and never replaced.
			/// </summary>
			private readonly ILog wrappedLogger;

			public EnUsLogger(ILog wrappedLogger)
			{
				this.wrappedLogger = wrappedLogger;
			}

			/// <summary>
			/// Exposes the underlying log4net logger, so code using it logs without passing through
			/// this wrapper.
			/// </summary>
			public ILogger Logger
			{
				get { return wrappedLogger.Logger; }
			}

			/// <summary>
			/// Callers can test a level before building costly messages; the wrapper adds no
			/// filtering of its own.
			/// </summary>
			public bool IsDebugEnabled
			{
				get { return wrappedLogger.IsDebugEnabled; }
			}

			public bool IsInfoEnabled
			{
				get { return wrappedLogger.IsInfoEnabled; }
			}

			public bool IsWarnEnabled
			{
				get { return wrappedLogger.IsWarnEnabled; }
			}

			public bool IsErrorEnabled
			{
				get { return wrappedLogger.IsErrorEnabled; }
			}

			public bool IsFatalEnabled
			{
				get { return wrappedLogger.IsFatalEnabled; }
			}

			public void Debug(object message)
			{
				// The lambda runs immediately inside InEnUsCulture, so the message object is
				// captured and used at once, not later.
				InEnUsCulture(() => wrappedLogger.Debug(message));
			}

			/// <summary>
			/// The exception goes to log4net alongside the message, which lets the layout render
			/// its type and stack trace.
			/// </summary>
			public void Debug(object message, Exception exception)
			{
				InEnUsCulture(() => wrappedLogger.Debug(message, exception));
			}

			public void DebugFormat(string format, params object[] args)
			{
				// The argument array is forwarded as it is, so formatting happens inside log4net
				// only when the level is enabled.
				InEnUsCulture(() => wrappedLogger.DebugFormat(format, args));
			}

			public void DebugFormat(string format, object arg0)
			{
				// Fixed-arity overloads let callers skip allocating a params array. Each maps to
				// the log4net overload with the same arity.
				InEnUsCulture(() => wrappedLogger.DebugFormat(format, arg0));
			}

			public void DebugFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => wrappedLogger.DebugFormat(format, arg0, arg1));
			}

			public void DebugFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => wrappedLogger.DebugFormat(format, arg0, arg1, arg2));
			}

			public void DebugFormat(IFormatProvider provider, string format, params object[] args)
			{
				// Formatting with an explicit provider controls number and date rendering
				// regardless of thread culture.
				InEnUsCulture(() => wrappedLogger.DebugFormat(provider, format, args));
			}

			public void Info(object message)
			{
				// Info level follows the Debug pattern: each overload forwards one-to-one to the
				// same-named log4net method.
				InEnUsCulture(() => wrappedLogger.Info(message));
			}

			public void Info(object message, Exception exception)
			{
				InEnUsCulture(() => wrappedLogger.Info(message, exception));
			}

			public void InfoFormat(string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.InfoFormat(format, args));
			}

			public void InfoFormat(string format, object arg0)
			{
				InEnUsCulture(() => wrappedLogger.InfoFormat(format, arg0));
			}

			public void InfoFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => wrappedLogger.InfoFormat(format, arg0, arg1));
			}

			public void InfoFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => wrappedLogger.InfoFormat(format, arg0, arg1, arg2));
			}

			public void InfoFormat(IFormatProvider provider, string format, params object[] args)
			{
				// As with Debug, the provider overload formats with the given culture.
				InEnUsCulture(() => wrappedLogger.InfoFormat(provider, format, args));
			}

			public void Warn(object message)
			{
				// Warn overloads forward to log4net's Warn methods with their arguments unchanged.
				InEnUsCulture(() => wrappedLogger.Warn(message));
			}

			public void Warn(object message, Exception exception)
			{
				InEnUsCulture(() => wrappedLogger.Warn(message, exception));
			}

			public void WarnFormat(string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.WarnFormat(format, args));
			}

			public void WarnFormat(string format, object arg0)
			{
				InEnUsCulture(() => wrappedLogger.WarnFormat(format, arg0));
			}

			public void WarnFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => wrappedLogger.WarnFormat(format, arg0, arg1));
			}

			public void WarnFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => wrappedLogger.WarnFormat(format, arg0, arg1, arg2));
			}

			public void WarnFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.WarnFormat(provider, format, args));
			}

			public void Error(object message)
			{
				// Error overloads pass through in the same way.
				InEnUsCulture(() => wrappedLogger.Error(message));
			}

			public void Error(object message, Exception exception)
			{
				// SafeString uses this overload to log a failed format together with its
				// exception.
				InEnUsCulture(() => wrappedLogger.Error(message, exception));
			}

			public void ErrorFormat(string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.ErrorFormat(format, args));
			}

			public void ErrorFormat(string format, object arg0)
			{
				InEnUsCulture(() => wrappedLogger.ErrorFormat(format, arg0));
			}

			public void ErrorFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => wrappedLogger.ErrorFormat(format, arg0, arg1));
			}

			public void ErrorFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => wrappedLogger.ErrorFormat(format, arg0, arg1, arg2));
			}

			public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.ErrorFormat(provider, format, args));
			}

			public void Fatal(object message)
			{
				// Fatal overloads complete the ILog surface and forward like the other levels.
				InEnUsCulture(() => wrappedLogger.Fatal(message));
			}

			public void Fatal(object message, Exception exception)
			{
				InEnUsCulture(() => wrappedLogger.Fatal(message, exception));
			}

			public void FatalFormat(string format, params object[] args)
			{
				InEnUsCulture(() => wrappedLogger.FatalFormat(format, args));
			}

			public void FatalFormat(string format, object arg0)
			{
				InEnUsCulture(() => wrappedLogger.FatalFormat(format, arg0));
			}

			public void FatalFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => wrappedLogger.FatalFormat(format, arg0, arg1));
			}

			public void FatalFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => wrappedLogger.FatalFormat(format, arg0, arg1, arg2));
			}

			public void FatalFormat(IFormatProvider provider, string format, params object[] args)
			{
				// The last ILog member; every method above funnels through InEnUsCulture.
				InEnUsCulture(() => wrappedLogger.FatalFormat(provider, format, args));
			}

			/// <summary>
			/// Runs the action once, synchronously, and changes nothing around it. Any exception
			/// from the wrapped logger reaches the caller unchanged.
			/// </summary>
			private static void InEnUsCulture(Action action)
			{
				action();
			}
		}
	}
}
