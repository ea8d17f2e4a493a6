/*
 * Holds a single name and value pair, both kept as strings.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Parameter : Contracts.ProjectCreation.IParameter
	{
        public string Name { get; internal set; }

	    public string Value { get; internal set; }
	}
}
