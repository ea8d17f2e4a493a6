/*
 * Formats strings without throwing when string.Format raises an ArgumentException, such as
 * ArgumentNullException for a null format or argument array. In that case it logs the format and
 * returns it unformatted. Other exceptions still reach the caller.
 */
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
namespace Selsatia.Sollemex.Universal.Localization
{
	public static class SafeString
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SafeString));
		public static string Format(string format, params object[] args)
		{
			try
			{
				return string.Format(format, args);
			}
			catch (ArgumentException e)
			{
				Log.Error("Could not format:  " + format, e);
				// Returning the raw format keeps its placeholders, such as {0}, visible to the
				// user instead of failing.
				return format;
			}
		}
		/// <summary>
		/// Same handling as above, but with a culture or provider, and without params, so callers
		/// pass an array.
		/// </summary>
		public static string Format(IFormatProvider provider, string format, object[] args)
		{
			try
			{
				return string.Format(provider, format, args);
			}
			catch (ArgumentException e)
			{
				Log.Error("Could not format:  " + format, e);
				return format;
			}
		}
	}
}
