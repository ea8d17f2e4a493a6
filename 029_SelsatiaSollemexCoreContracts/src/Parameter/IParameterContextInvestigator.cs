namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Marks a service that gets or creates the parameter models of a context (see <see cref="ParameterContextInvestigator"/>).
    /// </summary>
    public interface IParameterContextInvestigator
    {
    }
}
