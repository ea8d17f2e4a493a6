/*
 * Carries the outcome of a project conversion: a result code, header and message text, details,
 * and the converted projects. All setters are internal, so only code in this assembly fills it in.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter
{
    public class ConversionResult : IConversionResult
    {
        public ConversionResultEnum Result { get; internal set; }

      	public string Header { get; internal set; }

		public string Message { get; internal set; }

		public IResultDetails Details { get; internal set; }

    	public IEnumerable<IProject> Content { get; internal set; }
    }
}
