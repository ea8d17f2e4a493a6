/*
 * Validation severity levels with explicit values; Info comes last at 4, after Critical.
 */
namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    public enum ErrorLevel
    {
        Unspecified = 0,
        Warning = 1,
        Error = 2,
        Critical = 3,
        Info = 4
    }
}
