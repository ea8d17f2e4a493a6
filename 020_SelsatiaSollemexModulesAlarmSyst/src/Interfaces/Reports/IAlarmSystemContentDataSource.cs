/*
 * Empty marker shared by chapter content and sub-chapters, so both fit one Content sequence.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports
{
  public interface IAlarmSystemContentDataSource
  {
  }
}
