/*
 * A model that carries a file's raw bytes in Data, alongside the id and URI held by ModelBase.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public class FileModel : ModelBase
  {
    public FileModel(IdObject idObject)
      : base(idObject)
    {
    }

    public FileModel(string id, System.Uri uri)
      : base(id, uri)
    {
    }

    public byte[] Data { get; set; }
  }
}
