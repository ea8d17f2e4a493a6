/*
 * Result of creating one license: a success flag, a message and the model.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface ILicenseCreationResult
    {
        bool Success { get; }

        string Message { get; }

        ILicenseModel Content { get; }
    }
}
