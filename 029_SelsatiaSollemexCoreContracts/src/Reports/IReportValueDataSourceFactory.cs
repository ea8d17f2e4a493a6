/*
 * Builds report rows. Overloads that take values default groupLevel to 0, and the widest overload
 * also accepts an alternativeValue2 that the row interface does not expose.
 */
namespace Selsatia.Sollemex.Core.Contracts.Reports
{
	public interface IReportValueDataSourceFactory
	{
		IReportValueDataSource Create();
		IReportValueDataSource Create(string value, int groupLevel = 0);
		IReportValueDataSource Create(string value, string value2, int groupLevel = 0);
		IReportValueDataSource Create(string value, string value2, string alternativeValue2, int groupLevel = 0);
	}
}
