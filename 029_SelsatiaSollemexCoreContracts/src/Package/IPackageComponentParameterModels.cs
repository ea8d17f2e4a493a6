namespace Selsatia.Sollemex.Core.Contracts.Package
{
    // Component parameters: each package parameter kind together with the component's configuration
    // estimate and change-only flag (IPackageComponentParameterModelBase).

    /// <summary>
    /// A group parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterGroupModel : IPackageParameterGroupModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A boolean parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterBoolModel : IPackageParameterBoolModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A string parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterStringModel : IPackageParameterStringModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A header parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterHeaderModel : IPackageParameterHeaderModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A enumeration parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterEnumModel : IPackageParameterEnumModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A integer parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterIntegerModel : IPackageParameterIntegerModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A unsigned integer parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterUIntegerModel : IPackageParameterUIntegerModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A float parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterFloatModel : IPackageParameterFloatModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A channel parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterChannelModel : IPackageParameterChannelModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A channel reference parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterChannelRefModel : IPackageParameterChannelRefModel, IPackageComponentParameterModelBase
    {
    }

    /// <summary>
    /// A data point view parameter of a component.
    /// </summary>
    public interface IPackageComponentParameterDatapointviewModel : IPackageParameterDatapointviewModel, IPackageComponentParameterModelBase
    {
    }
}
