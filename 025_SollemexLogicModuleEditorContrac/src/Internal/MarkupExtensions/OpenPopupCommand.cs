/*
 * Markup extension that gives XAML a command that opens, or with IsInverted closes, the popup
 * passed to its constructor.
 */
using System;
using System.Windows.Markup;
using Selsatia.Sollemex.CustomControls;
using Prism.Commands;

namespace Sollemex.LogicModule.Editor.Contracts.Internal.MarkupExtensions
{
    public class OpenPopupCommand : MarkupExtension
    {
        public OpenPopupCommand(SelsatiaPopup target)
        {
            this.target = target;
        }

        public bool IsInverted { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each ProvideValue call creates a new command. Running it sets IsOpen to true, or to
            // false when IsInverted is set.
            return new DelegateCommand(() => target.IsOpen = IsInverted == false);
        }

        private readonly SelsatiaPopup target;
    }
}
