/*
 * Defines a button group position enum, and a password-strength contract whose check returns one
 * of five fixed ratings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    #region | Enum |
    public enum ButtonGroupPosition
    {
        None   = 0,
        Alone   = 1,
        Left    = 2,
        Right   = 3,
        Middle  = 4
    }
    #endregion

    public interface IPasswordSecurity
    {
        /// <summary>
        /// Takes the raw password text and reports its rating.
        /// </summary>
        PasswordSecurityInformation CheckPassword(string password);
    }

    public enum PasswordSecurityInformation
    {
        noPassword  =0,
        high        =1,
        middle      =2,
        low         =3,
        tooShort    =4
    }
}
