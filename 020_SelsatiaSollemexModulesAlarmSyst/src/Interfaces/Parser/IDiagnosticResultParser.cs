/*
 * Pairs CanParse, a test on raw content, with Parse into an IDiagnosticResult.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser
{
    public interface IDiagnosticResultParser
    {
        bool CanParse(string content);
        IDiagnosticResult Parse(string content);
    }
}
