using log4net;
using log4net.Config;

namespace Selsatia.Sollemex.Universal.Logging
{
	using Selsatia.Sollemex.Universal.Interfaces.Logging;

	/// <summary>
	/// Exposes only error logging through IObvobexLogger, using a plain log4net logger.
	/// </summary>
	public class ObvobexLogger : IObvobexLogger
	{
		private readonly ILog logger;

		public ObvobexLogger(System.Type type)
		{
			this.logger = LogManager.GetLogger(type);
		}

		public void Error(string message)
		{
			this.logger.Error(message);
		}
	}
}
