namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// Qualified names of the collections that the import creates entries in, named after the entity they hold.
    /// </summary>
    public static class QualifiedNameInfo
    {
        /// <summary>The full access right that the import adds beside a user: a right, so it goes to the rights.</summary>
        public const QualifiedName System_SdaCatalog_UserType_FullAccessRightModel = QualifiedName.Rights;
    }
}
