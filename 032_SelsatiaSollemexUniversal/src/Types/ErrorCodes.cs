/*
 * Validation error kinds: not unique, invalid value, schema validation and not empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Universal.Types
{
    public enum ErrorCodes
    {
        NotUnique,
        ValueInvalid,
        SchemaValidation,
        NotEmpty,
    }
}
