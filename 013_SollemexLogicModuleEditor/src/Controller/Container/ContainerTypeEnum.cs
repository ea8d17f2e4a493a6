/*
 * Enumerates four container kinds; LogicNodeContainer is the first member, so it is the default
 * value of the type.
 */
namespace Sollemex.LogicModule.Editor.Controller.Container
{
    public enum ContainerTypeEnum
    {
        LogicNodeContainer,
        LicenseBundleContainer,
        Undefined,
        NotAccessible
    }
}
