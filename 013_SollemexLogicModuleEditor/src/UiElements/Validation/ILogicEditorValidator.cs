/*
 * Extends IValidator with page validation that returns a ValidatePageResult, and with deletion of
 * a page's messages.
 */
namespace Sollemex.LogicModule.Editor.UiElements.Validation
{
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Sollemex.LogicModule.Editor.Models;

    public interface ILogicEditorValidator : IValidator
    {
        ValidatePageResult ValidatePage(LogicPageModel page);

        void DeleteMessages(LogicPageModel page);
    }
}
