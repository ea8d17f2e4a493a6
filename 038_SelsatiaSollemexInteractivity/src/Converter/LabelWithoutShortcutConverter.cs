/*
 * Escapes underscores in label text so WPF shows them literally instead of reading them as access
 * key markers, and ConvertBack removes that escaping. With the parameter "simple" every underscore
 * is doubled or halved; otherwise only underscore runs followed by a word character are changed,
 * and underscores at the end of the text are left alone.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
  public class LabelWithoutShortcutConverter : IValueConverter
  {
	  private const string SimpleAlgorithmParameter = "simple";
    private const string EscapeCharacter = "_";
    private const string ShortcutCharacter = "_";
    private const string ShortcutIdentificator = "_+\\w";
    private const string ShortcutReplacement = "__";
    private const string ShortcutBackIdentificator = "__+\\w";

    private static readonly Regex ShortcutExpression = new Regex(ShortcutIdentificator);
    private static readonly Regex ShortcutBackExpression = new Regex(ShortcutBackIdentificator);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var text = value as string;
      // Only string or object targets are converted; any other value or target passes through
      // unchanged.
      if (text != null && (targetType == typeof(string) || targetType == typeof(object)))
      {
        return (parameter as string)?.Equals(SimpleAlgorithmParameter) == true ? AddEscapeCharacterToEachShortcutCharacter(text) : AddEscapeCharacterToShortcuts(text);
      }

      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var text = value as string;
      if (text != null && (targetType == typeof(string) || targetType == typeof(object)))
      {
        return (parameter as string)?.Equals(SimpleAlgorithmParameter) == true ? DeleteEscapeCharacterFromEachShortcutWithEscapeCharacters(text) : DeleteEscapeCharacterFromShortcutWithEscapeCharacters(text);
      }

      return value;
    }

    private static string AddEscapeCharacterToEachShortcutCharacter(string text)
    {
      return text.Replace(ShortcutCharacter, ShortcutReplacement);
    }

    private static string DeleteEscapeCharacterFromEachShortcutWithEscapeCharacters(string text)
    {
      return text.Replace(ShortcutReplacement, ShortcutCharacter);
    }

    private static string AddEscapeCharacterToShortcuts(string text)
    {
      return ComplexTextModification(
        text,
        result => ShortcutExpression.Matches(result),
        (result, match) => Regex.Replace(result, "(?<!" + ShortcutCharacter + ")" + Regex.Escape(match.Value), ShortcutCharacter + match.Value));
    }

    private static string DeleteEscapeCharacterFromShortcutWithEscapeCharacters(string text)
    {
      return ComplexTextModification(
        text,
        result => ShortcutBackExpression.Matches(result),
        (result, match) => result.Replace(match.Value, match.Value.Substring(1)));
    }

    private static string ComplexTextModification(string text, Func<string, MatchCollection> evaluation, Func<string, Match, string> modification)
    {
      // Trailing underscores are cut off before matching and appended again unchanged, so "Name_"
      // stays "Name_" in both directions.
      var evaluatedText = text.TrimEnd(EscapeCharacter[0]);
      var lastCharacter = new string(EscapeCharacter[0], Math.Abs(text.Length - evaluatedText.Length));

      var matchCollection = evaluation.Invoke(evaluatedText);

      foreach (Match match in matchCollection)
      {
        evaluatedText = modification.Invoke(evaluatedText, match);
      }

      return evaluatedText + lastCharacter;
    }
  }
}
