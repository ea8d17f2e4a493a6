/*
 * Wraps a log4net logger so that every write call runs on a short-lived thread whose
 * CurrentUICulture is en-US, while the calling thread blocks until that write has finished. The
 * two GetLogger methods fetch the log4net logger and wrap it in EnUsLogger. The wrapper forwards
 * every ILog member to the wrapped logger. Only the logging calls switch threads; the Logger
 * property and the Is*Enabled checks are read directly on the caller's thread.
 */
#region using

using System;
using System.Globalization;
using System.Threading;

using log4net;
using log4net.Core;

#endregion

namespace Selsatia.BaseSystem.Helper
{
	/// <summary>
	/// Provides logger with en-us culture.
	/// </summary>
	public static class EnUsLogManager
	{
		#region Nested Types

		/// <summary>
		/// Decorator over ILog: it adds no state beyond the wrapped logger and changes only the
		/// thread and UI culture in which each logging call runs.
		/// </summary>
		private class EnUsLogger : ILog
		{
			#region Constructors

			public EnUsLogger(ILog wrappedLogger)
			{
				this.wrappedLogger = wrappedLogger;
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// Returns the underlying ILogger unwrapped, so anything logged through it skips the
			/// en-US thread switch.
			/// </summary>
			public ILogger Logger
			{
				get { return this.wrappedLogger.Logger; }
			}

			/// <summary>
			/// The level checks are plain pass-throughs with no thread created, so callers can use
			/// them as cheap guards before an expensive log call.
			/// </summary>
			public bool IsDebugEnabled
			{
				get { return this.wrappedLogger.IsDebugEnabled; }
			}

			public bool IsInfoEnabled
			{
				get { return this.wrappedLogger.IsInfoEnabled; }
			}

			public bool IsWarnEnabled
			{
				get { return this.wrappedLogger.IsWarnEnabled; }
			}

			public bool IsErrorEnabled
			{
				get { return this.wrappedLogger.IsErrorEnabled; }
			}

			public bool IsFatalEnabled
			{
				get { return this.wrappedLogger.IsFatalEnabled; }
			}

			#endregion

			#region Public Methods

			#region Debug

			public void Debug(object message)
			{
				// Every logging overload below follows this pattern: it captures its arguments in
				// a closure and hands it to InEnUsCulture, so the wrapped call runs on the new
				// thread with the same arguments.
				InEnUsCulture(() => this.wrappedLogger.Debug(message));
			}

			public void Debug(object message, Exception exception)
			{
				InEnUsCulture(() => this.wrappedLogger.Debug(message, exception));
			}

			public void DebugFormat(string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.DebugFormat(format, args));
			}

			public void DebugFormat(string format, object arg0)
			{
				InEnUsCulture(() => this.wrappedLogger.DebugFormat(format, arg0));
			}

			public void DebugFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => this.wrappedLogger.DebugFormat(format, arg0, arg1));
			}

			public void DebugFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => this.wrappedLogger.DebugFormat(format, arg0, arg1, arg2));
			}

			/// <summary>
			/// With an explicit provider, the provider controls how the arguments are formatted,
			/// but the call still runs under the en-US UI culture like the others.
			/// </summary>
			public void DebugFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.DebugFormat(provider, format, args));
			}

			#endregion

			#region Info

			public void Info(object message)
			{
				InEnUsCulture(() => this.wrappedLogger.Info(message));
			}

			public void Info(object message, Exception exception)
			{
				InEnUsCulture(() => this.wrappedLogger.Info(message, exception));
			}

			public void InfoFormat(string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.InfoFormat(format, args));
			}

			public void InfoFormat(string format, object arg0)
			{
				InEnUsCulture(() => this.wrappedLogger.InfoFormat(format, arg0));
			}

			public void InfoFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => this.wrappedLogger.InfoFormat(format, arg0, arg1));
			}

			public void InfoFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => this.wrappedLogger.InfoFormat(format, arg0, arg1, arg2));
			}

			public void InfoFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.InfoFormat(provider, format, args));
			}

			#endregion

			#region Warn

			public void Warn(object message)
			{
				InEnUsCulture(() => this.wrappedLogger.Warn(message));
			}

			public void Warn(object message, Exception exception)
			{
				InEnUsCulture(() => this.wrappedLogger.Warn(message, exception));
			}

			public void WarnFormat(string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.WarnFormat(format, args));
			}

			public void WarnFormat(string format, object arg0)
			{
				InEnUsCulture(() => this.wrappedLogger.WarnFormat(format, arg0));
			}

			public void WarnFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => this.wrappedLogger.WarnFormat(format, arg0, arg1));
			}

			public void WarnFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => this.wrappedLogger.WarnFormat(format, arg0, arg1, arg2));
			}

			public void WarnFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.WarnFormat(provider, format, args));
			}

			#endregion

			#region Error

			public void Error(object message)
			{
				InEnUsCulture(() => this.wrappedLogger.Error(message));
			}

			public void Error(object message, Exception exception)
			{
				InEnUsCulture(() => this.wrappedLogger.Error(message, exception));
			}

			public void ErrorFormat(string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.ErrorFormat(format, args));
			}

			public void ErrorFormat(string format, object arg0)
			{
				InEnUsCulture(() => this.wrappedLogger.ErrorFormat(format, arg0));
			}

			public void ErrorFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => this.wrappedLogger.ErrorFormat(format, arg0, arg1));
			}

			public void ErrorFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => this.wrappedLogger.ErrorFormat(format, arg0, arg1, arg2));
			}

			public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.ErrorFormat(provider, format, args));
			}

			#endregion

			#region Fatal

			public void Fatal(object message)
			{
				InEnUsCulture(() => this.wrappedLogger.Fatal(message));
			}

			public void Fatal(object message, Exception exception)
			{
				InEnUsCulture(() => this.wrappedLogger.Fatal(message, exception));
			}

			public void FatalFormat(string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.FatalFormat(format, args));
			}

			public void FatalFormat(string format, object arg0)
			{
				InEnUsCulture(() => this.wrappedLogger.FatalFormat(format, arg0));
			}

			public void FatalFormat(string format, object arg0, object arg1)
			{
				InEnUsCulture(() => this.wrappedLogger.FatalFormat(format, arg0, arg1));
			}

			public void FatalFormat(string format, object arg0, object arg1, object arg2)
			{
				InEnUsCulture(() => this.wrappedLogger.FatalFormat(format, arg0, arg1, arg2));
			}

			public void FatalFormat(IFormatProvider provider, string format, params object[] args)
			{
				InEnUsCulture(() => this.wrappedLogger.FatalFormat(provider, format, args));
			}

			/// <summary>
			/// Costs one thread creation per log call. Exceptions thrown by the wrapped logger are
			/// raised on the new thread, so they never reach the caller's try blocks. Any
			/// thread-bound data the logger reads while building the event comes from the new
			/// thread, not the caller's.
			/// </summary>
			private static void InEnUsCulture(Action action)
			{
				// Only the UI culture is set. CurrentCulture on the new thread is not copied from
				// the caller.
				var thread = new Thread(() => action())
				{
					CurrentUICulture = new CultureInfo("en-US"),
				};
				thread.Start();
				// Join makes the call synchronous, so log entries from one caller keep their order
				// and the arguments are not used after the method returns.
				thread.Join();
			}

			#endregion

			#endregion

			#region Private Members

			/// <summary>
			/// Set once in the constructor and used by every member; the wrapper never replaces it.
			/// </summary>
			private readonly ILog wrappedLogger;

			#endregion
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Each call creates a new wrapper around whatever logger log4net returns for the type.
		/// </summary>
		public static ILog GetLogger(Type t)
		{
			return new EnUsLogger(LogManager.GetLogger(t));
		}

		/// <summary>
		/// Same as the Type overload, but looks the logger up by name.
		/// </summary>
		public static ILog GetLogger(string className)
		{
			return new EnUsLogger(LogManager.GetLogger(className));
		}

		#endregion
	}
}
