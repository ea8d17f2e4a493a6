/*
 * A plain, settable container that pairs the names of dependency parameters with the set
 * attributes to apply. It holds no logic and does no null checks.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterChangeAttributes : IParameterChangeAttributes
    {
        #region IParameterChangeAttributes Members
        public IEnumerable<string> DependencyParameter { get; set; }
        public IEnumerable<IParameterSetAttribute> SetAttributes { get; set; }
        
        #endregion IParameterChangeAttributes Members
    }
}
