namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Resolves variable placeholders in templates. The numbers used default to 1, and lastIndex is 0
  /// when parameters are created.
  /// </summary>
  public interface IPackageVariableResolver
  {
    /// <summary>
    /// Gibt die zu einem bestimmten Index zugehörige Zahl zurück
    /// </summary>
    int GetValue(string content, int lastIndex);

    /// <summary>
    /// Gets the resolved text value of the given content.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="number">The number.</param>
    /// <param name="parentNumber">The parent number.</param>
    /// <returns></returns>
    string GetTextValue(string content, int number, int parentNumber = 1);

    /// <summary>
    /// Returns the candidates that are templates for the given variable.
    /// </summary>
    IEnumerable<string> FindVariableTemplates(string variable, params string[] candidates);

    /// <summary>
    /// Rewrites the template so that it matches the variable.
    /// </summary>
    string SynchronizeTemplateWithVariable(string template, string variable);

    /// <summary>
    /// True when the template holds a variable placeholder.
    /// </summary>
    bool TemplateContainsVariable(string template);
  }
}
