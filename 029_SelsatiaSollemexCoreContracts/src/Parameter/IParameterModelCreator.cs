using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter factory
    /// </summary>
    public interface IParameterModelCreator
    {
        /// <summary>
        /// creates a header parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="separator">control for parameter column display</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>group header parameter instance</returns>
        IParameterHeaderModel CreateHeaderParameter(string key, string id = null, bool separator = false,
            int index = 0, string label = null, IEnumerable<IParameterDependency> dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement> gdsMetaInformation = null,
            string groupId = null, IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false,
            string referenceSet = null, string referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a group parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="expanded">expansion state</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>group parameter instance</returns>
        IParameterGroupModel CreateGroupParameter(string key, string id = null, bool expanded = true,
            int index = 0, string label = null, IEnumerable<IParameterDependency> dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement> gdsMetaInformation = null,
            string groupId = null, IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false,
            string referenceSet = null, string referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates bool parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>bool parameter instance</returns>
        IParameterBoolModel CreateBoolParameter(string key, bool value, string id = null,
            bool defaultValue = false, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a string parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>string parameter instance</returns>
        IParameterStringModel CreateStringParameter(string key, string value, string id = null,
            string defaultValue = null, int index = 0, string validityExpression = null, EncodingTypeEnum encoding = EncodingTypeEnum.Ascii,
            int byteLength = 0, string label = null, IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement> gdsMetaInformation = null,
            string groupId = null, IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates an enum parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>enum parameter instance</returns>
        IParameterEnumModel CreateEnumParameter(string key, string value, IEnumerable<string> values,
            string id = null, string defaultValue = null,
            int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a int parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>int parameter instance</returns>
        IParameterIntModel CreateIntParameter(string key, int value, string id = null,
            int defaultValue = 0, int minimum = int.MinValue, int maximum = int.MaxValue, int resolution = 1,
            string unit = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates unsigned int parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>unsigned int parameter instance</returns>
        IParameterUIntModel CreateUIntParameter(string key, uint value, string id = null,
            uint defaultValue = 0, uint minimum = uint.MinValue, uint maximum = uint.MaxValue, uint resolution = 1,
            string unit = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a float parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>float parameter instance</returns>
        IParameterFloatModel CreateFloatParameter(string key, double value, string id = null,
            double defaultValue = 0.0, double minimum = double.MinValue, double maximum = double.MaxValue,
            double resolution = 0.1, int digits = 1, string unit = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates channel parameter (a special enumeration of channels)
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>ChannelModel</returns>
        IParameterChannelModel CreateChannelParameter(string key, string value, IEnumerable<string> values,
            string id = null, string defaultValue = null,
            bool showDerived = false, ParameterChannelSelectionType restrictSelection = ParameterChannelSelectionType.All,
            int index = 0, string label = null, IEnumerable<IParameterDependency> dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a channel reference parameter (a special enumeration of channel references)
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>channel reference parameter instance</returns>
        IParameterChannelRefModel CreateChannelRefParameter(string key,
            string value, IEnumerable<string> values,
            string id = null, string defaultValue = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false,
            bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement> gdsMetaInformation = null,
            string groupId = null, IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates datapointview parameter (a special enumeration of datapoints)
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>datapointview parameter instance</returns>
        IParameterDatapointviewModel CreateDatapointviewParameter(string key, string value,
            IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> values,
            string id = null, string defaultValue = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);

        /// <summary>
        /// creates a json array parameter
        /// </summary>
        /// <param name="key">parameter key for identifying parameters within parameter sets</param>
        /// <param name="id">parameters id for grouping and gas</param>
        /// <param name="index">control for parameter ordering</param>
        /// <param name="label">label</param>
        /// <param name="dependencies">parameter usage dependencies</param>
        /// <returns>json array parameter instance</returns>
        IParameterJsonArrayModel CreateJsonArrayParameter(string key, string value, string id = null,
            string defaultValue = null, int index = 0, string label = null,
            IEnumerable<IParameterDependency> dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement> gdsMetaInformation = null, string groupId = null,
            IEnumerable<IParameterChangeAttributes> changeAtributes = null,
            bool reference = false, string referenceSet = null, string referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None);
    }
}
