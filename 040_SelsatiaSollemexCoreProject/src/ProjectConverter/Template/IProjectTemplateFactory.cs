using System.IO;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;


namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template
{
	/// <summary>
	/// Provides a method to create a convertible model from a json representation of a Sollemex project template.
	/// </summary>
	public interface IProjectTemplateFactory
	{
		/// <summary>
		/// Creates a model from a <see cref="Stream"/>.
		/// </summary>
		/// <param name="stream">A stream of the Json representation of an ETS-Project.</param>
		/// <returns>Returns the result in a instance of <see cref="IConversionResult"/>.</returns>
		IConversionResult CreateModel(Stream stream);
	}
}
