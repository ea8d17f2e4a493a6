/*
 * Tests whether text contains a hyphenated 8-4-4-4-12 hex GUID, or that form prefixed by ID. The
 * patterns are not anchored, so a match anywhere in the text counts.
 */
using System;
using System.Text.RegularExpressions;
using ID = System.Int32;

namespace Selsatia.Sollemex.Universal.Helper
{
   public class GuidHelper
   {
      private static readonly Regex GuidExpression = new Regex("[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}");
      private static readonly Regex ProjectIdGuidExpression = new Regex("ID[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}");

      public static bool IsGuid(string text) => GuidExpression.IsMatch(text);
      public static bool IsProjectId(string text) => ProjectIdGuidExpression.IsMatch(text);
   }
}
