namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// A parameter held in the generic parameter list of an <see cref="IGenericParameterHostModel"/>.
    /// </summary>
    public interface IGenericParameterModel : IParameterModel
    {
    }

    public interface IGenericParameterBoolModel : IGenericParameterModel, IParameterBoolModel
    {
    }

    public interface IGenericParameterCharModel : IGenericParameterModel, IParameterCharModel
    {
    }

    public interface IGenericParameterEnumModel : IGenericParameterModel, IParameterEnumModel
    {
    }

    public interface IGenericParameterFloatModel : IGenericParameterModel, IParameterFloatModel
    {
    }

    public interface IGenericParameterIntModel : IGenericParameterModel, IParameterIntModel
    {
    }

    public interface IGenericParameterUIntModel : IGenericParameterModel, IParameterUIntModel
    {
    }

    public interface IGenericParameterStringModel : IGenericParameterModel, IParameterStringModel
    {
    }

    public interface IGenericParameterGroupModel : IGenericParameterModel, IParameterGroupModel
    {
    }

    public interface IGenericParameterHeaderModel : IGenericParameterModel, IParameterHeaderModel
    {
    }

    public interface IGenericParameterDatapointviewModel : IGenericParameterModel, IParameterDatapointviewModel
    {
    }

    /// <summary>
    /// A generic parameter that links to a channel or a channel reference by its URN.
    /// </summary>
    public interface IGenericParameterChannelBase : IGenericParameterModel, IParameterChannelBase
    {
    }

    public interface IGenericParameterChannelModel : IGenericParameterChannelBase, IParameterChannelModel
    {
    }

    public interface IGenericParameterChannelRefModel : IGenericParameterChannelBase, IParameterChannelRefModel
    {
    }
}
