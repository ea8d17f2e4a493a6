/*
 * Creates either an upload step from a data package stream step, or a step that skips the upload.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IUploadCommissioningStreamStepFactory
    {
        IStep Create(IStep<Stream> createDataPackage);
        IStep CreateSkipUpload();
    }
}
