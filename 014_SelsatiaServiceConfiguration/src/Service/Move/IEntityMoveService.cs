/*
 * Moves the entity at one URL to a target collection URL and returns a Uri.
 */
using System;

namespace Selsatia.Service.Configuration.Service.Move
{
    public interface IEntityMoveService
    {
        Uri Move(Uri fromUrl, Uri toCollectionUrl);
    }
}
