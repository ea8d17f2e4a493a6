/*
 * An enum parameter that reuses ParameterStringModel's value handling and adds a Values array and
 * the "enum" tag.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    public class ParameterEnumModel : ParameterStringModel
    {
        public string[] Values { get; set; }

        public override string Type
        {
            get { return "enum"; }
        }
    }
}
