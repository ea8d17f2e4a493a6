/*
 * Turns one component-parameter XML element into a typed raw model by reading its type attribute
 * and dispatching to a per-type method. Each per-type method passes a fresh component model to the
 * matching overload inherited from RawParameterParser_V1, which fills the shared fields. It then
 * reads the two component-only attributes, confEstMilliSec and configOnlyWhenChanged, from the
 * same element. Group and header elements skip that second step. The class adds no state of its
 * own, so the order of calls does not matter.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser;

using System.Xml.Linq;

using Autofac.Features.Indexed;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

public class RawComponentParameterParser_V1 : RawParameterParser_V1, IRawComponentParameterParser
{
    /// <summary>
    /// The change-attribute parsers, indexed by an int key, go to the base class unchanged; nothing
    /// in this class reads them directly.
    /// </summary>
    public RawComponentParameterParser_V1(IIndex<int, IRawParameterChangeAttributesParser> parameterChangeAttributesParsers)
        : base(parameterChangeAttributesParsers)
    {
    }

    /// <summary>
    /// Any type value not listed below, including a missing attribute, produces a
    /// ComponentParameterDefaultModel rather than an error. Every branch returns a
    /// component-specific model behind IRawParameterModelBase, so callers must test the concrete
    /// type to reach its fields.
    /// </summary>
    public override IRawParameterModelBase ParseParameter(XElement element)
    {
        // A missing type attribute becomes the empty string so the Equals calls below have a
        // non-null receiver. The empty string matches no branch and ends in the default parser.
        var type = ReceiveStringAttribute(element, "type") ?? string.Empty;

        // InvariantCulture comparison is case-sensitive, so type="Bool" or type="channelref"
        // matches nothing here and is parsed as a default parameter. The branch order does not
        // matter because all the names are distinct.
        if (type.Equals("bool", System.StringComparison.InvariantCulture))
            return this.ParseBoolParameter(element);
        else if (type.Equals("string", System.StringComparison.InvariantCulture))
            return this.ParseStringParameter(element);
        else if (type.Equals("enum", System.StringComparison.InvariantCulture))
            return this.ParseEnumParameter(element);
        else if (type.Equals("integer", System.StringComparison.InvariantCulture))
            return this.ParseIntegerParameter(element);
        else if (type.Equals("unsigned", System.StringComparison.InvariantCulture))
            return this.ParseUIntegerParameter(element);
        else if (type.Equals("float", System.StringComparison.InvariantCulture))
            return this.ParseFloatParameter(element);
        else if (type.Equals("channel", System.StringComparison.InvariantCulture))
            return this.ParseChannelParameter(element);
        else if (type.Equals("channelRef", System.StringComparison.InvariantCulture))
            return this.ParseChannelRefParameter(element);
        else if (type.Equals("datapointView", System.StringComparison.InvariantCulture))
            return this.ParseDatapointviewParameter(element);
        else if (type.Equals("jsonArray", System.StringComparison.InvariantCulture))
            return this.ParseJsonArrayParameter(element);
        else if (type.Equals("group", System.StringComparison.InvariantCulture))
            return this.ParseGroupParameter(element);
        else if (type.Equals("header", System.StringComparison.InvariantCulture))
            return this.ParseHeaderParameter(element);
        else
            return this.ParseDefaultParameter(element);
    }

    /// <summary>
    /// Group and header models come straight from the inherited overloads. Unlike every other type
    /// below, they do not read confEstMilliSec or configOnlyWhenChanged.
    /// </summary>
    private RawDefinitionsModel.ComponentParameterGroupModel ParseGroupParameter(XElement element) => this.ParseGroupParameter(element, new RawDefinitionsModel.ComponentParameterGroupModel());
    private RawDefinitionsModel.ComponentParameterHeaderModel ParseHeaderParameter(XElement element) => this.ParseHeaderParameter(element, new RawDefinitionsModel.ComponentParameterHeaderModel());

    /// <summary>
    /// The inherited overload fills the shared bool fields of the supplied component model. The
    /// result then gets the two component attributes read from the same element, and each typed
    /// method below repeats this pattern.
    /// </summary>
    private RawDefinitionsModel.ComponentParameterBoolModel ParseBoolParameter(XElement element)
    {
        var model = this.ParseBoolParameter(element, new RawDefinitionsModel.ComponentParameterBoolModel());
        // confEstMilliSec is read through the integer helper and configOnlyWhenChanged through the
        // bool helper. Those inherited helpers, not this class, decide the value when an attribute
        // is absent.
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterStringModel ParseStringParameter(XElement element)
    {
        var model = this.ParseStringParameter(element, new RawDefinitionsModel.ComponentParameterStringModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterEnumModel ParseEnumParameter(XElement element)
    {
        var model = this.ParseEnumParameter(element, new RawDefinitionsModel.ComponentParameterEnumModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterIntegerModel ParseIntegerParameter(XElement element)
    {
        var model = this.ParseIntegerParameter(element, new RawDefinitionsModel.ComponentParameterIntegerModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterUIntegerModel ParseUIntegerParameter(XElement element)
    {
        var model = this.ParseUIntegerParameter(element, new RawDefinitionsModel.ComponentParameterUIntegerModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    /// <summary>
    /// The declared return type is the shared RawParameterFloatModel rather than a component model
    /// as for the other types. ParseParameter only needs IRawParameterModelBase, so the wider type
    /// still satisfies the dispatch.
    /// </summary>
    private RawParameterFloatModel ParseFloatParameter(XElement element)
    {
        var model = this.ParseFloatParameter(element, new RawDefinitionsModel.ComponentParameterFloatModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterChannelModel ParseChannelParameter(XElement element)
    {
        var model = this.ParseChannelParameter(element, new RawDefinitionsModel.ComponentParameterChannelModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterChannelRefModel ParseChannelRefParameter(XElement element)
    {
        var model = this.ParseChannelRefParameter(element, new RawDefinitionsModel.ComponentParameterChannelRefModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterDatapointviewModel ParseDatapointviewParameter(XElement element)
    {
        var model = this.ParseDatapointviewParameter(element, new RawDefinitionsModel.ComponentParameterDatapointviewModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    private RawDefinitionsModel.ComponentParameterJsonArrayModel ParseJsonArrayParameter(XElement element)
    {
        var model = this.ParseJsonArrayParameter(element, new RawDefinitionsModel.ComponentParameterJsonArrayModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    /// <summary>
    /// This is the fallback for unknown or missing types. It still reads both component attributes,
    /// so an element with an unrecognised type keeps its timing and change settings.
    /// </summary>
    private RawDefinitionsModel.ComponentParameterDefaultModel ParseDefaultParameter(XElement element)
    {
        var model = this.ParseDefaultParameter(element, new RawDefinitionsModel.ComponentParameterDefaultModel());
        model.ConfEstMilliSec = ReceiveIntegerAttribute(element, XmlCompParamAttribute.ConfEstMilliSec);
        model.ConfigOnlyWhenChanged = ReceiveBoolAttribute(element, XmlCompParamAttribute.ConfigOnlyWhenChanged);
        return model;
    }

    /// <summary>
    /// Holds the attribute names used by every per-type method except group and header. They are
    /// const, so a rename here changes all of those reads at once, and XML attribute names are
    /// case-sensitive.
    /// </summary>
    private struct XmlCompParamAttribute
    {
        public const string ConfEstMilliSec = "confEstMilliSec";
        public const string ConfigOnlyWhenChanged = "configOnlyWhenChanged";
    }
}
