/*
 * Carries the outcome of an HTTP call as an error level plus text. A new instance defaults to
 * Success with empty text, and a null text also becomes empty.
 */
namespace Selsatia.Sollemex.Universal.Http
{
	public class HttpClientResult
	{
		public HttpClientResult()
		{
			this.Level = ErrorLevel.Success;
			this.Information = string.Empty;
		}

		public HttpClientResult(ErrorLevel level, string text)
		{
			this.Level = level;
			this.Information = text ?? string.Empty;
		}

		public ErrorLevel Level { get; private set; }

		public string Information { get; set; }

		/// <summary>
		/// Success and Warning count as executed; every other level gives false.
		/// </summary>
		public bool CommissioningExecuted()
		{
			switch (this.Level)
			{
				case ErrorLevel.Success:
				case ErrorLevel.Warning:
					return true;
				default:
					return false;
			}
		}

		public override string ToString()
		{
			return "ErrorLevel: " + this.Level + " Information: " + this.Information;
		}
	}
}
