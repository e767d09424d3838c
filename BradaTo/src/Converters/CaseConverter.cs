/*
 * Returns the bound value's text in the casing set by Case, which is Upper unless changed. A null
 * value gives an empty string, and ConvertBack returns null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace BradaTo.Converters
{
    public class CaseConverter : IValueConverter
    {
        public CharacterCasing Case { get; set; }

        public CaseConverter()
        {
            Case = CharacterCasing.Upper;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is no string is cased as its text.
            string s = value?.ToString();

            if(value != null)
            {
                // With Case set to Lower, the int 42 gives "42" and "AbC" gives "abc". ToLower and
                // ToUpper use the current culture, not the culture argument.
                switch (Case)
                {
                    case CharacterCasing.Lower:
                        return s.ToLower();

                    case CharacterCasing.Normal:
                        return s;

                    case CharacterCasing.Upper:
                        return s.ToUpper();

                    default:
                        return s;
                }
            }
    
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
