/*
 * Adds minutes and seconds to a reference DateTime and returns it as a long time string; the
 * values are seconds, minutes and the reference. Reference 10:00:00 with 2 minutes and 75 seconds
 * gives 10:03:15.
 */
using System;
using System.Windows.Data;
using System.Xaml;

namespace BradaTo.Converters
{
    public class TrackPositionToTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] aValues, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            int theSeconds = 0, theMinutes = 0;
            DateTime theTimeRef = DateTime.Today;
            // The time changes only after all three casts succeed, so any failed cast gives
            // midnight of the current day.
            try
            {
                theSeconds = (int)aValues[0];
                theMinutes = (int)aValues[1];
                theTimeRef = (DateTime)aValues[2];
                theTimeRef += new TimeSpan(0, theMinutes, theSeconds);
            }
            catch(Exception eCastError)
            {
                System.Console.WriteLine(eCastError);
            }

            return theTimeRef.ToLongTimeString();
        }

        public object[] ConvertBack(object aValue, Type[] aTargetTypes, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
    }
}
