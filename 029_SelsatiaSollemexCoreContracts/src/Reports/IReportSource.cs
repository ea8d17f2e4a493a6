/*
 * Exposes two read-only strings for one report source: a header and a bookmark.
 */
namespace Selsatia.Sollemex.Core.Contracts.Reports
{
	public interface IReportSource
	{
		string ReportHeader { get; }
		string Bookmark { get; }
	}
}
