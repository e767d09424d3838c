/*
 * True when the bound channel count is above one, so 1 gives false and 4 gives true. Null gives
 * false, and a value that is not a boxed int throws.
 */
using System;
using System.Windows.Data;

namespace BradaTo.Converters
{
    public class NumChannelsToBooleanConverter : IValueConverter
    {
        public object Convert(object aValue, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            if (aValue == null)
                return false;

            return ((int)aValue > 1);
        }

        public object ConvertBack(object aValue, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
    }
}
