/*
 * Maps a parameter model to one of the keys that ParameterTemplateSelector switches on, testing
 * model types in a fixed order where the first match wins. A model that is both a header and a
 * group therefore gets "header". Models matching no test get an empty string. The selector has no
 * case for that or for "textBox", so both end up with its TextBoxTemplate.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <summary>
    /// Service which returns the ui representation for a specific parameter.
    /// </summary>
    public class RepresentationService : IRepresentationService
    {
        /// <inheritdoc cref="IRepresentationService"/> 
        public string GetRepresentations(IParameterModel model)
        {
            if (model is IParameterHeaderModel)
            {
                return "header";
            }

            if (model is IParameterGroupModel)
            {
                return "expander";
            }

            if (model is IParameterBoolModel)
            {
                return "checkbox";
            }

            if (model is IParameterEnumModel ||
                model is IParameterChannelModel ||
                model is IParameterChannelRefModel ||
                model is IParameterDatapointviewModel)
            {
                return "combobox";
            }

            if (model is IParameterFloatModel)
            {
                return "validatableTextBox";
            }

            if (model is IParameterIntModel || model is IParameterUIntModel)
            {
                return "numericTextBox";
            }

            // Chars are matched by the concrete classes ParameterCharModel and
            // GenericParameterCharModel, not by an interface, so other IParameterCharModel
            // implementations may get the empty string.
            if (model is ParameterCharModel || model is GenericParameterCharModel || model is IParameterStringModel)
            {
                return "textBox";
            }

            return string.Empty;
        }
    }
}
