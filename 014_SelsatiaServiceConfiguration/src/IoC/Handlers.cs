/*
 * Provides fifteen handler keys for the IoC setup. Their values follow declaration order, from
 * Move at zero to ClearUndoStack at fourteen, so inserting a member shifts every later value.
 */
namespace Selsatia.Service.Configuration.IoC
{
    public enum Handlers
    {
        Move,
        Data,
        Association,
        AssociationCollection,
        RootDocument,
        CreateProjectOperation,
        DataModelOperation,
        EntityExportOperation,
        EntityImportOperation,
        TestOperation,
        ResetOperation,
        Batch,
        File,
        CollectionInfo,
        ClearUndoStack
    }
}
