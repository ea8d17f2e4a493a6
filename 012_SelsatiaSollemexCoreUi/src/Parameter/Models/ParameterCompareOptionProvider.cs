/*
 * Chooses the regex options used to compare a parameter's value. String parameters keep their
 * case, and every other parameter type is matched case-insensitively.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    internal class ParameterCompareOptionProvider : IParameterCompareOptionProvider
    {
        /// <summary>
        /// Adding a predicate here exempts another parameter type from IgnoreCase, because any
        /// single match yields None.
        /// </summary>
        private static readonly Predicate<IParameterModel>[] KeepCase = 
            [
                (model) => model is IParameterStringModel
            ];

        public RegexOptions GetOptions(IParameterModel parameter)
        {
            return !KeepCase.Any((entry) => entry(parameter)) ? RegexOptions.IgnoreCase : RegexOptions.None;
        }
    }
}
