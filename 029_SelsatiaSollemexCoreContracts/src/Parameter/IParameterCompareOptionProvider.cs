/*
 * Supplies the regex options to use when comparing values of a given parameter.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Text.RegularExpressions;

  public interface IParameterCompareOptionProvider
  {
    RegexOptions GetOptions(IParameterModel parameter);
  }
}
