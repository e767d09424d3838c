/*
 * Maps true to Visible and false to Hidden, so a hidden element still takes its layout space. A
 * null or non-bool value fails the unbox, its stack trace is written to the console, and Hidden is
 * returned. ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BradaTo.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object aValue, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            Visibility theVisibility = Visibility.Hidden;
            try
            {
                theVisibility = (bool)aValue ? Visibility.Visible : Visibility.Hidden;
            }
            catch(Exception aErr)
            {
                System.Console.WriteLine(aErr.StackTrace);
            }

            return theVisibility;
        }

        public object ConvertBack(object aValue, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
    }
}
