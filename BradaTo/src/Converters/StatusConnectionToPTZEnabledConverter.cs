/*
 * Enables PTZ only when the status is OK, the rights flag is true and neither maximize flag is
 * set. It takes two values, status and rights, or four, where the third is either a
 * processing-maximize bool or a channel count and the fourth is a track-maximize flag.
 */
using System;
using System.Windows.Data;

namespace BradaTo.Converters
{
    public class StatusConnectionToPTZEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] aValues, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            bool thePTZEnabled = false;

            ViewModel.DeviceStatus theDeviceStatus = aValues[0] as ViewModel.DeviceStatus;
            bool? thePTZRights = aValues[1] as bool?;
            bool? theProcessingMaximize = new bool?(false);
            bool? theTrackMaximize = new bool?(false);
            int theNumChannels = 1;

            try
            {
                // At any length other than four, the channel count stays 1 and both maximize flags
                // stay false.
                if (aValues.Length == 4)
                {
                    try
                    {
                        theTrackMaximize = aValues[3] as bool?;
                    }
                    catch(Exception eError)
                    {
                        Console.WriteLine(eError.StackTrace);
                    }

                    // A bool third value is the processing-maximize flag; anything else is unboxed
                    // as the channel count, and a count of zero or less keeps PTZ disabled.
                    if (aValues[2] is bool)
                    {
                        theProcessingMaximize = aValues[2] as bool?;
                    }
                        
                    else 
                    {
                        theNumChannels  = (int)aValues[2];
                    }

                }

                if (theDeviceStatus != null && theDeviceStatus == ViewModel.DeviceStatus.EVERYTHING_OK && theNumChannels > 0)
                {
                    // A null rights value throws here, and the catch leaves thePTZEnabled false.
                    thePTZEnabled = thePTZRights.Value;
                }

            }
            catch(Exception eError)
            {
                Console.WriteLine(eError.StackTrace);
            }


            // Status OK, rights true, third value 2 and fourth null give true && !false && !false,
            // which is true.
            return thePTZEnabled && !theProcessingMaximize.Value && !(theTrackMaximize ?? false);
        }

        public object[] ConvertBack(object aValue, Type[] aTargetTypes, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
    }
}
