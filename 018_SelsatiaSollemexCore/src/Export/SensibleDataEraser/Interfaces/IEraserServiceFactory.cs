/*
 * Creates eraser services in two scopes: personal data plus secrets, or secrets alone.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    public interface IEraserServiceFactory
    {
        IEraserService CreateForPersonalAndSecrets();
        IEraserService CreateForSecrets();
    }
}
