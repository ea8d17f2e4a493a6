/*
 * Declares one parameterless entry point that produces the end-user documentation.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public interface IEndUserDocumentation
    {
        void Generate();
    }
}
