/*
 * One report row: two display strings, a group flag, a group level and a null test for values.
 */
namespace Selsatia.Sollemex.Core.Contracts.Reports
{
   public interface IReportValueDataSource
   {
      string Value { get; }
      string Value2 { get; }

      bool IsGroup { get; }
      int GroupLevel { get; }

      bool IsNull(string value);
   }
}
