/*
 * File extensions appended after a dot to archive entry names by the container writer and removed
 * again by the reader to recover each entry's url.
 */
namespace Selsatia.Service.Configuration.EntityContainer
{
    public class EntityContainerConsts
    {
        #region constants

        public const string AssociationFilenameExtension = "assoc";
        public const string XmlFilenameExtension = "xml";
        public const string FileFilenameExtension = "bin";

        #endregion

        #region constructors and destructors

        public EntityContainerConsts()
        {
        }

        #endregion
    }
}
