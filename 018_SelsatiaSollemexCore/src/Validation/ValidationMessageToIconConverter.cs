/*
 * Maps a validation ErrorLevel to the icon brush shown beside a message, looking the brush up as a
 * resource from the given element or from the main window.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Validation
{
   public class ValidationMessageToIconConverter : IValueConverter
   {
      #region Implementation of IValueConverter

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Any value that is not an ErrorLevel, including null, is treated as Information.
         var errorLevel = value is ErrorLevel ? (ErrorLevel) value : ErrorLevel.Information;
         // A FrameworkElement passed as the converter parameter sets where the resource lookup
         // starts.
         var element = (parameter as FrameworkElement) ?? Application.Current.MainWindow;

         switch (errorLevel)
         {
            case ErrorLevel.Error:
               return element.TryFindResource("SelsatiaIconGeneralError") as DrawingBrush;
            case ErrorLevel.Warning:
               return element.TryFindResource("SelsatiaIconGeneralWarning") as DrawingBrush;
            case ErrorLevel.Information:
               return element.TryFindResource("SelsatiaIconTodo") as DrawingBrush;
         }
         // Levels without a case get the Information icon; TryFindResource returns null when no
         // resource matches, which yields a null brush.
         return element.TryFindResource("SelsatiaIconTodo") as DrawingBrush;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotImplementedException();
      }

      #endregion
   }
}
