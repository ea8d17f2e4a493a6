/*
 * Selects the mode a password dialog opens in, such as entering, checking, setting or changing a
 * password; EnterAndCheckFactoryDefault is member zero and so is the default value.
 */
namespace Selsatia.Sollemex.Universal.Types
{
    public enum PasswordDialogConfiguration
    {
        EnterAndCheckFactoryDefault,
        EnterWithoutCheck,
        ChangePassword,
        SetProjectPassword,
        JustEnterPassword,
        SetPassword,
        AddPassword,
        ChangePasswordSet,
        NEW_PASSWORD,
        FIRMWARE_PASSWORD,
        FactorySetting,
        NoFactorySetting
    }
}
